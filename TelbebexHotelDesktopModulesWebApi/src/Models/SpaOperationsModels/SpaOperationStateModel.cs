namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.SpaOperationsModels
{
    /// <summary>
    /// Represents a model for SPA operation state.
    /// </summary>
    public class SpaOperationStateModel
    {
        /// <summary>
        /// Gets or sets the spa state number
        /// </summary>
        public int StateId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the state.
        /// </summary>
        public int Identifier { get; set; }

        /// <summary>
        /// Gets or sets the description of the state.
        /// </summary>
        public string Description { get; set; }
    }
}
