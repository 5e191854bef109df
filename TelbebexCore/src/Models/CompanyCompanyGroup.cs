/*
 * Link entity that pairs one company with one company group by their ids and navigation
 * properties. IsReference lets the serializer keep shared instances and cycles between companies
 * and groups.
 */
namespace Telbebex.Core.Models
{
    using System.Runtime.Serialization;

    [DataContract(IsReference = true)]
    public class CompanyCompanyGroup
    {
        [DataMember]
        public int CompanyCompanyGroupId { get; set; }
        [DataMember]
        public int CompanyId { get; set; }
        [DataMember]
        public int GroupId { get; set; }

        [DataMember]
        public virtual Company Company { get; set; }
        [DataMember]
        public virtual CompanyGroup CompanyGroup { get; set; }
    }
}
