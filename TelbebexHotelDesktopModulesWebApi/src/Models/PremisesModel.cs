namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents the detailed information model of the premises.
    /// </summary>
    public class PremisesModel : PremisesBaseModel
    {
        /// <summary>
        /// Gets or sets the capacity of the premises.
        /// </summary>
        public int Capacity { get; set; }

        /// <summary>
        /// Gets or sets the description of the premises.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the premises type.
        /// </summary>
        public PremisesTypeModel PremisesType { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public LocationPartialModel Location { get; set; }
    }
}
