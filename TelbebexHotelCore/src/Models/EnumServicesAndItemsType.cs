/*
 * A group of services and items: its key, a MainObjectId apart from that key, a name and its
 * ServiceAndItemGroupTypes kind.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A group (category) of services and items.
    /// </summary>
    [DataContract]
    public class EnumServicesAndItemsType : IEnumServicesAndItemsType
    {
        [DataMember]
        [Key]
        public int EnumServicesAndItemsTypeId { get; set; }

        /// <summary>
        /// MainObjectId is stored separately from the key EnumServicesAndItemsTypeId; nothing here
        /// makes the two match.
        /// </summary>
        [DataMember]
        public int MainObjectId { get; set; }

        [DataMember]
        public string EnumServicesAndItemsTypeName { get; set; }

        [DataMember]
        public ServiceAndItemGroupTypes Type { get; set; }
    }
}
