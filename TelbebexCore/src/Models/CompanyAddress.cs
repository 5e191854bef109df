/*
 * CompanyAddress is a join row linking one Company to one Address by ids and navigation
 * properties. IsReference = true lets the serializer keep the Company-to-row cycle as shared
 * references.
 */
using Telbebex.Core.Interfaces.Model;
using System.Runtime.Serialization;

namespace Telbebex.Core.Models
{
    [DataContract(IsReference = true)]
    public class CompanyAddress
    {
        [DataMember]
        public int CompanyAddressId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int AddressId { get; set; }

        [DataMember]
        public virtual Address Address { get; set; }

        [DataMember]
        public virtual Company Company { get; set; }
    }
}
