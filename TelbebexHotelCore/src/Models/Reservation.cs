/*
 * Holds the reservation data of an operation: the person's name, extra info, a reference, optional
 * booking ids, a revision id and a last modified date. It has no links to other classes;
 * Operation.ReservationId points to it.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// The reservation data of an operation.
    /// </summary>
    [DataContract]
    public class Reservation : IReservation
    {
        [DataMember]
        [Key]
        public int ReservationId { get; set; }

        [DataMember]
        public string PersonName { get; set; }

        [DataMember]
        public string AdditionalInfo { get; set; }

        [DataMember]
        public string Reference { get; set; }

        [DataMember]
        public int? BookingId { get; set; }

        [DataMember]
        public int? BookingItemId { get; set; }

        [DataMember]
        public string RevisionId { get; set; }

        [DataMember]
        public DateTime? LastModifiedDate { get; set; }
    }
}
