/*
 * BankAccount is an account number tied to a Bank, referenced by BankId and by navigation
 * property, plus an account type. The explicit IBankAccount.Bank member converts between the
 * interface and the concrete Bank.
 */
using Telbebex.Core.Interfaces.Model;
using System.Runtime.Serialization;
using Telbebex.Core.Common;

namespace Telbebex.Core.Models
{
    [DataContract]
    public class BankAccount : IBankAccount
    {
        [DataMember]
        public int BankAccountId { get; set; }

        [DataMember]
        public string Account { get; set; }

        [DataMember]
        public int BankId { get; set; }

        [DataMember]
        public virtual Bank Bank { get; set; }

        IBank IBankAccount.Bank
        {
            get
            {
                return this.Bank;
            }

            set
            {
                // A non-Bank IBank assigns null.
                this.Bank = value as Bank;
            }
        }

        [DataMember]
        public BankAccountType Type { get; set; }
    }
}
