namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Model for a booking request containing the booking identifier.
    /// </summary>
    public class BookingRequest
    {
        /// <summary>
        /// Gets or sets the booking identifier to be added or cloned.
        /// </summary>
        public int BookingId { get; set; }
    }
}
