/*
 * CompanyBranch is a join row linking a Company to a Branch. IsReference = true preserves shared
 * references, so the Company round trip through serialization does not recurse.
 */
using Telbebex.Core.Interfaces.Model;
using System.Runtime.Serialization;

namespace Telbebex.Core.Models
{

    [DataContract(IsReference = true)]
    public class CompanyBranch
    {
        [DataMember]
        public int CompanyBranchId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int BranchId { get; set; }

        [DataMember]
        public virtual Company Company { get; set; }

        [DataMember]
        public virtual Branch Branch { get; set; }
    }
}
