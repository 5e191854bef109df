using Telbebex.Core.Interfaces.Model;
using System.Runtime.Serialization;

namespace Telbebex.Core.Models
{
    public class BranchCardNumber : IBranchCardNumber
    {
        [DataMember]
        public int BranchCardNumberId { get; set; }

        [DataMember]
        public int BranchId { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates card number.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the property that indicates parent branch.
        /// </summary>
        public virtual Branch Branch { get; set; }

        /// <summary>
        /// Setting an IBranch that is not a Branch stores null.
        /// </summary>
        IBranch IBranchCardNumber.Branch
        {
            get
            {
                return this.Branch;
            }

            set
            {
                this.Branch = value as Branch;
            }
        }
    }
}
