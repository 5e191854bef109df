/*
 * Deserializes a HotelRunner reservation through Newtonsoft.Json key names. It covers identifiers,
 * channel and state, guest details, money totals, stay dates, the nested address and billing
 * address, and lists of rooms and payments. The public properties use concrete DTO types so the
 * serializer can construct nested objects, and explicit IReservationDTO members expose them
 * through interfaces. Those members convert on every access: getters build new lists, and setters
 * cast each incoming element back to the concrete type.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class ReservationDTO : IReservationDTO
    {
        [JsonProperty("reservation_id")]
        public int ReservationId { get; set; }

        [JsonProperty("hr_number")]
        public string HrNumber { get; set; }

        [JsonProperty("message_uid")]
        public string MessageUid { get; set; }

        [JsonProperty("provider_number")]
        public string ProviderNumber { get; set; }

        [JsonProperty("pms_number")]
        public string PmsNumber { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("channel_display")]
        public string ChannelDisplay { get; set; }

        [JsonProperty("source_display")]
        public string SourceDisplay { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("modified")]
        public bool Modified { get; set; }

        [JsonProperty("total_guests")]
        public int TotalGuests { get; set; }

        [JsonProperty("total_rooms")]
        public int TotalRooms { get; set; }

        [JsonProperty("guest")]
        public string Guest { get; set; }

        [JsonProperty("firstname")]
        public string Firstname { get; set; }

        [JsonProperty("lastname")]
        public string Lastname { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("guest_national_id")]
        public string GuestNationalId { get; set; }

        /// <summary>
        /// Nullable, so an absent or null value stays distinct from false.
        /// </summary>
        [JsonProperty("guest_is_citizen")]
        public bool? GuestIsCitizen { get; set; }

        [JsonProperty("cancel_reason")]
        public string CancelReason { get; set; }

        /// <summary>
        /// CompletedAt and UpdatedAt may be null, while CheckinDate and CheckoutDate become
        /// DateTime.MinValue when their keys are missing.
        /// </summary>
        [JsonProperty("completed_at")]
        public DateTime? CompletedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("sub_total")]
        public decimal SubTotal { get; set; }

        [JsonProperty("extras_total")]
        public decimal ExtrasTotal { get; set; }

        [JsonProperty("adjustments_total")]
        public decimal AdjustmentsTotal { get; set; }

        [JsonProperty("tax_total")]
        public decimal TaxTotal { get; set; }

        [JsonProperty("total")]
        public decimal Total { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("checkin_date")]
        public DateTime CheckinDate { get; set; }

        [JsonProperty("checkout_date")]
        public DateTime CheckoutDate { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("payment")]
        public string Payment { get; set; }

        [JsonProperty("paid_amount")]
        public decimal PaidAmount { get; set; }

        [JsonProperty("pms_version_generated")]
        public bool PmsVersionGenerated { get; set; }

        /// <summary>
        /// Concrete types are needed here because Newtonsoft.Json cannot create an interface-typed
        /// property without a custom converter.
        /// </summary>
        [JsonProperty("address")]
        public AddressDTO Address { get; set; }

        [JsonProperty("billing_address")]
        public BillingAddressDTO BillingAddress { get; set; }

        [JsonProperty("next_states")]
        public List<string> NextStates { get; set; }

        [JsonProperty("system_url")]
        public string SystemUrl { get; set; }

        [JsonProperty("deposit_tax_inclusive")]
        public bool DepositTaxInclusive { get; set; }

        [JsonProperty("requires_response")]
        public bool RequiresResponse { get; set; }

        /// <summary>
        /// Rooms and Payments have no initializer and stay null when their keys are absent, but the
        /// interface getters below call Cast on them and so need them non-null.
        /// </summary>
        [JsonProperty("rooms")]
        public List<ReservationRoom> Rooms { get; set; }

        [JsonProperty("payments")]
        public List<PaymentDTO> Payments { get; set; }
        /// <summary>
        /// The setter casts to AddressDTO. Any other IAddressDTO implementation throws
        /// InvalidCastException, and null is stored as null.
        /// </summary>
        IAddressDTO IReservationDTO.Address { get => Address; set => Address = (AddressDTO)value; }
        IBillingAddressDTO IReservationDTO.BillingAddress { get => BillingAddress; set => BillingAddress = (BillingAddressDTO)value; }
        /// <summary>
        /// Each get returns a fresh list, so adding to it leaves Rooms unchanged; changes must be
        /// written back through the setter. The setter throws if any element is not a
        /// ReservationRoom or if the list is null.
        /// </summary>
        List<IReservationRoom> IReservationDTO.Rooms { get => Rooms.Cast<IReservationRoom>().ToList(); set => Rooms = value.Cast<ReservationRoom>().ToList(); }
        List<IPaymentDTO> IReservationDTO.Payments { get => Payments.Cast<IPaymentDTO>().ToList(); set => Payments = value.Cast<PaymentDTO>().ToList(); }
    }
}
