using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels
{
    /// <summary>
    /// Represents the model of the operation with its respective package.
    /// </summary>
    /// <remarks>
    /// Contains properties for 
    /// <see cref="OperationId"/>,
    /// <see cref="Number"/>.
    /// </remarks>
    public class OperationWithPackageModel
    {
        /// <summary>
        /// Gets or sets the id of the operation.
        /// </summary>
        public int OperationId { get; set; }

        /// <summary>
        /// Gets or sets the number of the operation.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the packages of the operation.
        /// </summary>
        public IEnumerable<OperationPackageModel> PackageModels { get; set; }
    }
}
