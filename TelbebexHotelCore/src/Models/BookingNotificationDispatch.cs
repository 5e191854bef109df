/*
 * Stores one mobile notification sent about a booking revision. It holds its own key, the booking
 * id, the revision id, the notification type and the HRLastModifiedDate, and each of these is
 * serialized by data contract.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A record of a mobile notification sent about a booking revision.
    /// </summary>
    [DataContract]
    public class BookingNotificationDispatch : IBookingNotificationDispatch
    {
        [DataMember]
        [Key]
        public int BookingNotificationDispatchId { get; set; }

        /// <summary>
        /// BookingId is a plain int with no navigation property, so nothing here loads the booking
        /// itself.
        /// </summary>
        [DataMember]
        public int BookingId { get; set; }

        [DataMember]
        public string RevisionId { get; set; }

        [DataMember]
        public NotificationTypeEnum NotificationType { get; set; }

        /// <summary>
        /// Nullable, so a dispatch can be stored with no last-modified time at all.
        /// </summary>
        [DataMember]
        public DateTime? HRLastModifiedDate { get; set; }
    }
}
