namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents the location model and their properties.
    /// </summary>
    public class LocationPartialModel
    {
        /// <summary>
        /// Gets or sets the id of the location.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }
    }
}
