namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.SpaOperationsModels
{
    /// <summary>
    /// Represents a model for SPA operation customer
    /// </summary>
    public class SpaOperationCustomerModel
    {
        /// <summary>
        /// Gets or sets the operation customer id.
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the operation customer name
        /// </summary>
        public string Name { get; set; }
    }
}
