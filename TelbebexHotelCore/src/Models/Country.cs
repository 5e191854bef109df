/*
 * A country row: its key, a short code, a name and a full code, each serialized by data contract.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A country.
    /// </summary>
    [DataContract]
    public class Country : ICountry
    {
        [DataMember]
        [Key]
        public int CountryId { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// FullCode is stored beside Code; neither is derived from the other or checked here.
        /// </summary>
        [DataMember]
        public string FullCode { get; set; }
    }
}
