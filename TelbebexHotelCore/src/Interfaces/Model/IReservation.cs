using System;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The reservation data of an operation.
    /// </summary>
    public interface IReservation
    {
        string PersonName { get; set; }

        string AdditionalInfo { get; set; }

        string Reference { get; set; }

        /// <summary>
        /// Gets or sets the id of the online booking the reservation was made from.
        /// </summary>
        int? BookingId { get; set; }

        /// <summary>
        /// Gets or sets the id of the online booking item the reservation was made from.
        /// </summary>
        int? BookingItemId { get; set; }

        /// <summary>
        /// Gets or sets the id of the online booking's revision the reservation was last saved from.
        /// </summary>
        string RevisionId { get; set; }

        /// <summary>
        /// Gets or sets when the online booking was last changed on its channel.
        /// </summary>
        DateTime? LastModifiedDate { get; set; }
    }
}
