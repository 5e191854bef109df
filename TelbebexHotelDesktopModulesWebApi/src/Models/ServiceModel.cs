namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents a service model and their respective data.
    /// </summary>
    public class ServiceModel
    {
        /// <summary>
        /// Gets or sets the id of the service.
        /// </summary>
        public int ServiceId { get; set; }

        /// <summary>
        /// Gets or sets the name of the service.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the service in foreign language.
        /// </summary>
        public string NameInForeignLanguage { get; set; }

        /// <summary>
        /// Gets or sets the price of the service.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Gets or sets the category information which the service belongs to.
        /// </summary>
        public CategoryModel Category { get; set; }
    }
}
