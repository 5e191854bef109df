/*
 * Groups operations under one optional account through OperationAccountId and its navigation
 * property, which is serialized as the id only. Setting the account through the interface uses as,
 * so a value that is not an OperationAccount stores null.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A group of operations, with the account of the group.
    /// </summary>
    [DataContract]
    public class OperationGroup : IOperationGroup
    {
        [DataMember]
        [Key]
        public int OperationGroupId { get; set; }

        [DataMember]
        public int? OperationAccountId { get; set; }

        public virtual OperationAccount OperationAccount { get; set; }

        IOperationAccount IOperationGroup.OperationAccount
        {
            get { return this.OperationAccount; }
            set { this.OperationAccount = value as OperationAccount; }
        }
    }
}
