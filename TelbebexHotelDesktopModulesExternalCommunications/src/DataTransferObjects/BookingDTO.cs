using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for booking
    /// </summary>
    public class BookingDTO : IBooking
    {
        /// <summary>
        /// Gets or sets revision identifier
        /// </summary>
        [JsonProperty("revision_id")]
        public string RevisionId { get; set; }

        /// <summary>
        /// Gets or sets revision number
        /// </summary>
        [JsonProperty("revision_number")]
        public string RevisionNumber { get; set; }

        /// <summary>
        /// Gets or sets booking identifier
        /// </summary>
        [JsonProperty("booking_id")]
        public int BookingId { get; set; }

        /// <summary>
        /// Gets or sets external location identifier
        /// </summary>
        [JsonProperty("property_id")]
        public int ExternalLocationId { get; set; }

        /// <summary>
        /// Gets or sets location main identifier in Hotel application
        /// </summary>
        [JsonProperty("ext_property_id")]
        public int LocationMainId { get; set; }

        /// <summary>
        /// Gets or sets booking platform name
        /// </summary>
        [JsonProperty("booking_platform_name")]
        public string BookingPlatformName { get; set; }

        /// <summary>
        /// Gets or sets booking module identifier
        /// </summary>
        [JsonProperty("booking_module_id")]
        public int? BookingModuleId { get; set; }

        /// <summary>
        /// Gets or sets booking source OTA code
        /// </summary>
        [JsonProperty("bs_ota_code")]
        public string BsOtaCode { get; set; }

        /// <summary>
        /// Gets or sets booking source OTA booking identifier
        /// </summary>
        [JsonProperty("bs_ota_booking_id")]
        public string BsOtaBookingId { get; set; }

        /// <summary>
        /// Gets or sets booking status
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets payment status
        /// </summary>
        [JsonProperty("payment_status")]
        public string PaymentStatus { get; set; }

        /// <summary>
        /// Gets or sets checkin date
        /// </summary>
        [JsonProperty("checkin_date")]
        public DateTime CheckinDate { get; set; }

        /// <summary>
        /// Gets or sets checkout date
        /// </summary>
        [JsonProperty("checkout_date")]
        public DateTime CheckoutDate { get; set; }

        /// <summary>
        /// Gets or sets total amount
        /// </summary>
        [JsonProperty("total_amount")]
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Gets or sets currency
        /// </summary>
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets date and time of creation
        /// </summary>
        [JsonProperty("created_datetime")]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets admin notes
        /// </summary>
        [JsonProperty("admin_notes")]
        public string AdminNotes { get; set; }

        /// <summary>
        /// Gets or sets additional notes
        /// </summary>
        [JsonProperty("additional_notes")]
        public string AdditionalNotes { get; set; }

        /// <summary>
        /// Gets or sets client
        /// </summary>
        [JsonProperty("client")]
        public ClientDTO Client { get; set; }

        /// <summary>
        /// Gets or sets booking items
        /// </summary>
        [JsonProperty("booking_items")]
        public IEnumerable<BookingItemDTO> BookingItems { get; set; }

        /// <summary>
        /// Gets or sets payment plans
        /// </summary>
        [JsonProperty("payments_plans")]
        public IEnumerable<PaymentPlanDTO> PaymentPlans { get; set; }

        /// <summary>
        /// Gets or sets locations
        /// </summary>
        public IEnumerable<ILocation> Locations { get; set; }

        /// <summary>
        /// Gets or sets reservation type
        /// </summary>
        public OnlineReservationType Type { get; set; }

        /// <summary>
        /// Gets or sets last modified date
        /// </summary>
        public DateTime? LastModifiedDate { get; set; }

        /// <summary>
        /// Interface setter uses a direct cast. Passing an IClient that is not a ClientDTO throws
        /// InvalidCastException immediately. Null passes through and leaves Client null, which
        /// Newtonsoft.Json writes as a null "client" value.
        /// </summary>
        IClient IBooking.Client { get => Client; set => Client = (ClientDTO)value; }

        /// <summary>
        /// Lazy cast view of the booking items. The getter throws ArgumentNullException if
        /// BookingItems is null, for example when the "booking_items" key is absent from the JSON.
        /// Items assigned through IBooking must all be BookingItemDTO, otherwise the failure
        /// appears later, when the JSON is written or the items are enumerated, far from the
        /// assignment.
        /// </summary>
        IEnumerable<IBookingItem> IBooking.BookingItems { get => BookingItems.Cast<IBookingItem>(); set => BookingItems = value.Cast<BookingItemDTO>(); }

        /// <summary>
        /// Same pattern for payment plans, mapped from the "payments_plans" key. Instances of
        /// ExtendedPaymentPlanDTO pass the cast because it derives from PaymentPlanDTO. Any other
        /// IPaymentPlan implementation throws InvalidCastException only on enumeration. A null
        /// PaymentPlans makes the getter throw.
        /// </summary>
        IEnumerable<IPaymentPlan> IBooking.PaymentPlans { get => PaymentPlans.Cast<IPaymentPlan>(); set => PaymentPlans = value.Cast<PaymentPlanDTO>(); }
    }
}
