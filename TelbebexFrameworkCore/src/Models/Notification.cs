using System;
using Telbebex.Framework.Core.Interfaces.Model;

namespace Telbebex.Framework.Core.Models
{
    /// <summary>
    /// A notification shown to the user, for example about an online reservation.
    /// </summary>
    public class Notification : INotification
    {
        public string Title { get; set; }

        public int ReservationType { get; set; }

        public string Description { get; set; }

        public string AdditionalInfo { get; set; }

        public string Sender { get; set; }

        public string ImageCode { get; set; }

        public DateTime ForDate { get; set; }

        public DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets the identifier by which the notification is later withdrawn.
        /// </summary>
        public string MessageId { get; set; }
    }
}
