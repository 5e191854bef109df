using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels
{
    /// <summary>
    /// Represents the package model of the operation and their respective data.
    /// </summary>
    public class OperationPackageModel
    {
        /// <summary>
        /// Gets or sets the package id of the operation.
        /// </summary>
        public int OperationPackageId { get; set; }

        /// <summary>
        /// Gets or sets the name of the package.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the package details of the package.
        /// </summary>
        public IEnumerable<OperationPackageDetailModel> Details { get; set; }

        /// <summary>
        /// Gets or sets the account id of the operation.
        /// </summary>
        public int OperationAccountId { get; set; }

        /// <summary>
        /// Sets or gets the name and operation id of the titular of the operation.
        /// </summary>
        public OperationGuestBaseModel OperationGuestBaseModel { get; set; }
    }
}
