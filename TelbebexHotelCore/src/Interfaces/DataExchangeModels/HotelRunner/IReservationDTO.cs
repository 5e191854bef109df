/*
 * Declares a HotelRunner reservation as one record: numbers from HotelRunner, the provider and the
 * PMS, the channel and state, guest details, money totals, stay dates and addresses. The booked
 * rooms and payments are nested as lists of IReservationRoom and IPaymentDTO, so a single
 * reservation carries its rooms' daily prices, extras and payments with it.
 */
using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// A reservation as HotelRunner sends it.
    /// </summary>
    public interface IReservationDTO
    {
        int ReservationId { get; set; }

        string HrNumber { get; set; }

        /// <summary>
        /// Gets or sets the id of the message that carried this version of the reservation.
        /// </summary>
        string MessageUid { get; set; }

        string ProviderNumber { get; set; }

        string PmsNumber { get; set; }

        string Channel { get; set; }

        string ChannelDisplay { get; set; }

        string SourceDisplay { get; set; }

        string State { get; set; }

        bool Modified { get; set; }

        int TotalGuests { get; set; }

        int TotalRooms { get; set; }

        string Guest { get; set; }

        string Firstname { get; set; }

        string Lastname { get; set; }

        string Country { get; set; }

        string GuestNationalId { get; set; }

        /// <summary>
        /// Nullable, so a reservation can leave the guest's citizenship unstated instead of forcing
        /// true or false.
        /// </summary>
        bool? GuestIsCitizen { get; set; }

        string CancelReason { get; set; }

        DateTime? CompletedAt { get; set; }

        DateTime? UpdatedAt { get; set; }

        decimal SubTotal { get; set; }

        decimal ExtrasTotal { get; set; }

        decimal AdjustmentsTotal { get; set; }

        decimal TaxTotal { get; set; }

        /// <summary>
        /// Reservation money fields are decimal, while most room-level totals in IReservationRoom
        /// are double, so combining them needs a conversion.
        /// </summary>
        decimal Total { get; set; }

        string Currency { get; set; }

        DateTime CheckinDate { get; set; }

        DateTime CheckoutDate { get; set; }

        string Note { get; set; }

        string Payment { get; set; }

        decimal PaidAmount { get; set; }

        bool PmsVersionGenerated { get; set; }

        IAddressDTO Address { get; set; }

        IBillingAddressDTO BillingAddress { get; set; }

        List<string> NextStates { get; set; }

        string SystemUrl { get; set; }

        bool DepositTaxInclusive { get; set; }

        bool RequiresResponse { get; set; }

        List<IReservationRoom> Rooms { get; set; }

        List<IPaymentDTO> Payments { get; set; }
    }
}
