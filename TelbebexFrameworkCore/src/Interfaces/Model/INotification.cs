using System;

namespace Telbebex.Framework.Core.Interfaces.Model
{
    /// <summary>
    /// A notification shown to the user, for example about an online reservation.
    /// </summary>
    public interface INotification
    {
        string Title { get; set; }

        int ReservationType { get; set; }

        string Description { get; set; }

        string AdditionalInfo { get; set; }

        string Sender { get; set; }

        string ImageCode { get; set; }

        DateTime ForDate { get; set; }

        DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets the identifier by which the notification is later withdrawn.
        /// </summary>
        string MessageId { get; set; }
    }
}
