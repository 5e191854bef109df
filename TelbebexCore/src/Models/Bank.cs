/*
 * Bank is a bank record whose equality depends only on its Code and Name, so two instances with
 * different ids can compare equal.
 */
using Telbebex.Core.Interfaces.Model;
using System.Runtime.Serialization;

namespace Telbebex.Core.Models
{
    [DataContract]
    public class Bank : IBank
    {
        [DataMember]
        public int BankId { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is IBank))
            {
                return false;
            }

            // BankId and IsDeleted are ignored. Any IBank, not only a Bank, with the same Code and
            // Name is equal.
            return this.Code == (obj as IBank).Code &&
                this.Name == (obj as IBank).Name;
        }

        public override int GetHashCode()
        {
            // A constant keeps every pair of equal banks on the same hash, which Equals requires.
            // The cost is that every Bank lands in one hash bucket.
            return 0;
        }
    }
}
