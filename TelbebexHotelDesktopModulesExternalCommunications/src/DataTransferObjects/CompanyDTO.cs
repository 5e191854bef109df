using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for company
    /// </summary>
    public class CompanyDTO : ICompany
    {
        /// <summary>
        /// Gets or sets company name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets company address
        /// </summary>
        [JsonProperty("address")]
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets company registration number
        /// </summary>
        [JsonProperty("reg_no")]
        public string RegistrationNumber { get; set; }

        /// <summary>
        /// Gets or sets company VAT number
        /// </summary>
        [JsonProperty("vat_no")]
        public string VatNumber { get; set; }

        /// <summary>
        /// Gets or sets company MOL
        /// </summary>
        [JsonProperty("mol")]
        public string Mol { get; set; }
    }
}
