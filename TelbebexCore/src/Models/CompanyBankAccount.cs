/*
 * CompanyBankAccount is a join row linking a Company to a BankAccount. IsReference = true
 * preserves object identity, so the back-reference to Company serializes without endless nesting.
 */
using Telbebex.Core.Interfaces.Model;
using System.Runtime.Serialization;

namespace Telbebex.Core.Models
{
    [DataContract(IsReference = true)]
    public class CompanyBankAccount
    {
        [DataMember]
        public int CompanyBankAccountId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int BankAccountId { get; set; }

        [DataMember]
        public virtual Company Company { get; set; }

        [DataMember]
        public virtual BankAccount BankAccount { get; set; }
    }
}
