using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for booking item
    /// </summary>
    public class BookingItemDTO : IBookingItem
    {
        /// <summary>
        /// Gets or sets to calculate discount in Quendoo system 
        /// </summary>
        [JsonProperty("is_per_room")]
        public bool IsPerRoom { get; set; }

        /// <summary>
        /// Gets or sets booking item identifier
        /// </summary>
        [JsonProperty("booking_item_id")]
        public int BookingItemId { get; set; }

        /// <summary>
        /// Gets or sets booking item daily price where key represents date
        /// </summary>
        public Dictionary<DateTime, decimal> DailyPrices { get; set; }

        /// <summary>
        /// Gets or sets amount for the booking item
        /// </summary>
        [JsonProperty("room_price")]
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets currency
        /// </summary>
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets external room type identifier
        /// </summary>
        [JsonProperty("room_id")]
        public int ExternalRoomTypeId { get; set; }

        /// <summary>
        /// Gets or sets booking item quantity
        /// </summary>
        [JsonProperty("qty")]
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets room extended type identifier in Hotel application
        /// </summary>
        [JsonProperty("ext_room_id")]
        public int? RoomExtendedTypeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets external rate identifier
        /// </summary>
        [JsonProperty("rate_id")]
        public int ExternalRateId { get; set; }

        /// <summary>
        /// Gets or sets pricelist main identifier in Hotel application
        /// </summary>
        [JsonProperty("ext_rate_id")]
        public int? PricelistMainId { get; set; }

        /// <summary>
        /// Gets or sets external package identifier
        /// </summary>
        [JsonProperty("meal_plan_id")]
        public string ExternalPackageId { get; set; }

        /// <summary>
        /// Gets or sets package main identifier in Hotel application
        /// </summary>
        [JsonProperty("ext_meal_id")]
        public int? PackageMainId { get; set; }

        /// <summary>
        /// Gets or sets amount of adults
        /// </summary>
        [JsonProperty("adults")]
        public int Adults { get; set; }

        /// <summary>
        /// Gets or sets amount of children
        /// </summary>
        [JsonProperty("children")]
        public int Children { get; set; }

        /// <summary>
        /// Gets or sets price of the services
        /// </summary>
        [JsonProperty("services_price")]
        public decimal ServicesPrice { get; set; }

        /// <summary>
        /// Gets or sets extra services in booking item
        /// </summary>
        [JsonProperty("services")]
        public IEnumerable<ServiceDTO> Services { get; set; }

        /// <summary>
        /// Gets or sets guests in booking item
        /// </summary>
        [JsonProperty("guests")]
        public IEnumerable<GuestDTO> Guests { get; set; }

        /// <summary>
        /// Gets or sets bed preferences in booking item
        /// </summary>
        [JsonProperty("beds_preferences")]
        public IEnumerable<BedPreferenceDTO> BedPreferences { get; set; }

        /// <summary>
        /// Gets or sets value representing amount of the booking item in context currency
        /// </summary>
        public decimal AmountInContextCurrency { get; set; }

        /// <summary>
        /// Gets or sets checkin date
        /// </summary>
        public DateTime? CheckinDate { get; set; }

        /// <summary>
        /// Gets or sets checkout date
        /// </summary>
        public DateTime? CheckoutDate { get; set; }

        /// <summary>
        /// Explicit interface view of Services. Cast is lazy, so the getter throws
        /// ArgumentNullException when Services is null, and an invalid cast shows up only on
        /// enumeration. The setter accepts any IService sequence, but enumerating the stored result
        /// throws InvalidCastException unless every element is a ServiceDTO. The stored sequence is
        /// a deferred view over the caller's collection, not a copy.
        /// </summary>
        IEnumerable<IService> IBookingItem.Services { get => Services.Cast<IService>(); set => Services = value.Cast<ServiceDTO>(); }

        /// <summary>
        /// Same rules as the Services view. A null Guests makes the getter throw. Guests assigned
        /// through IBookingItem must all be GuestDTO instances, or the first enumeration of Guests
        /// throws InvalidCastException. Later changes to the source collection show through,
        /// because nothing is copied.
        /// </summary>
        IEnumerable<IGuest> IBookingItem.Guests { get => Guests.Cast<IGuest>(); set => Guests = value.Cast<GuestDTO>(); }

        /// <summary>
        /// Same rules apply to bed preferences. A null BedPreferences throws on get. Every element
        /// set through the interface must be a BedPreferenceDTO, otherwise serialising or reading
        /// BedPreferences fails with InvalidCastException when it is enumerated.
        /// </summary>
        IEnumerable<IBedPreference> IBookingItem.BedPreferences { get => BedPreferences.Cast<IBedPreference>(); set => BedPreferences = value.Cast<BedPreferenceDTO>(); }
    }
}
