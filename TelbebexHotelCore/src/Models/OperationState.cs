/*
 * Serializable entity of an operation's state, keyed by OperationStateId; OperationsServices looks
 * states up by Identifier.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// The state of an operation; Identifier holds an OperationStateType value.
    /// </summary>
    [DataContract]
    public class OperationState : IOperationState
    {
        [DataMember]
        [Key]
        public int OperationStateId { get; set; }

        [DataMember]
        public int Identifier { get; set; }

        /// <summary>
        /// A state created by OperationsServices gets the same value here as in Identifier, and the
        /// state type's name as Description.
        /// </summary>
        [DataMember]
        public int EnumOperationStateId { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
