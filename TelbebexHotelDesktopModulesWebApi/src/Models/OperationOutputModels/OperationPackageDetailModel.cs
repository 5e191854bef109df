using System;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels
{
    /// <summary>
    /// Represents the model of the package details.
    /// </summary>
    public class OperationPackageDetailModel
    {
        /// <summary>
        /// Gets or sets the id of the package detail.
        /// </summary>
        public int OperationPackageDetailId { get; set; }

        /// <summary>
        /// Gets or sets the id of the service.
        /// </summary>
        public int ServiceId { get; set; }

        /// <summary>
        /// Gets or sets the name of the package detail.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the package detail in foreign language.
        /// </summary>
        public string NameInForeignLanguage { get; set; }

        /// <summary>
        /// Gets or sets the date on which the package detail has been registered.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the amount of the package detail.
        /// </summary>
        public decimal Amount { get; set; }
    }
}
