/*
 * Declares what a mobile notification shows about an online booking: platform, stay dates, client,
 * notes, price, room type, price list, package and guest counts, plus the booking, item and
 * revision ids that tie it back to its source.
 */
using System;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.MobileNotification
{
    /// <summary>
    /// The details of an online booking shown by a mobile notification.
    /// </summary>
    public interface INotificationDTO
    {
        string BookingPlatformName { get; set; }

        DateTime CheckinDate { get; set; }

        DateTime CheckoutDate { get; set; }

        string ClientName { get; set; }

        string AdditionalNotes { get; set; }

        decimal Price { get; set; }

        int BookingId { get; set; }

        string RoomExtendedType { get; set; }

        string RevisionId { get; set; }

        int BookingItemId { get; set; }

        string PriceListName { get; set; }

        string PackageName { get; set; }

        int AdultsCount { get; set; }

        int ChildrenCount { get; set; }

        DateTime CreateDateTime { get; set; }
    }
}
