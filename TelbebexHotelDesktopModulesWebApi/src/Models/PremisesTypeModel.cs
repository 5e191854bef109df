namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents a premises type model.
    /// </summary>
    public class PremisesTypeModel
    {
        /// <summary>
        /// Gets or sets the premises type identifier
        /// </summary>
        public int PremisesTypeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the premises type name.
        /// </summary>
        public string PremisesTypeName { get; set; }
    }
}
