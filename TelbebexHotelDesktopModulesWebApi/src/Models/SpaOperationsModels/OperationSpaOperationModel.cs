namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.SpaOperationsModels
{
    /// <summary>
    /// Represents a model for SPA operation operation
    /// </summary>
    public class OperationSpaOperationModel
    {
        /// <summary>
        /// Gets or sets the operation id.
        /// </summary>
        public int OperationId { get; set; }

        /// <summary>
        /// Gets or sets the number of the operation
        /// </summary>
        public string Number { get; set; }
    }
}
