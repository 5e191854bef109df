/*
 * Data-contract entity for a default room type, holding a database key, a separate integer
 * identifier and a name that extended room types can point to.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A default room type (single, double, ...).
    /// </summary>
    [DataContract]
    public class RoomDefaultType : IRoomDefaultType
    {
        [DataMember]
        [Key]
        public int RoomDefaultTypeId { get; set; }

        [DataMember]
        public int Identifier { get; set; }

        [DataMember]
        public string DefaultTypeName { get; set; }
    }
}
