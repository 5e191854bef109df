using System;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents a guest model of the operation and their data.
    /// </summary>
    public class OperationGuestModel
    {
        /// <summary>
        /// Gets or sets the birthdate of the guest.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        /// <summary>
        /// Gets or sets the name of the guest.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the guest is a child.
        /// </summary>
        public bool IsChild { get; set; }
    }
}
