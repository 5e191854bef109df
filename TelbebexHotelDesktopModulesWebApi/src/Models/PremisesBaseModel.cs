namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents a base model of premises.
    /// </summary>
    public class PremisesBaseModel
    {
        /// <summary>
        /// Gets or sets the id of the premises.
        /// </summary>
        public int PremisesId { get; set; }

        /// <summary>
        /// Gets or sets the number of the premises.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the name of the premises.
        /// </summary>
        public string PremisesName { get; set; }
    }
}
