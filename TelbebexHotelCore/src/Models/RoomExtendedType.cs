/*
 * Data-contract entity for one of the hotel's own room types. It can be linked to a default room
 * type through a nullable key and a virtual navigation property.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A room type of the hotel, of one of the default types.
    /// </summary>
    [DataContract]
    public class RoomExtendedType : IRoomExtendedType
    {
        [DataMember]
        [Key]
        public int RoomExtendedTypeId { get; set; }

        [DataMember]
        public int Identifier { get; set; }

        [DataMember]
        public string ExtendedTypeName { get; set; }

        [DataMember]
        public int? RoomDefaultTypeId { get; set; }

        public virtual RoomDefaultType RoomDefaultType { get; set; }

        IRoomDefaultType IRoomExtendedType.RoomDefaultType
        {
            get { return this.RoomDefaultType; }
            // The setter uses an as-cast, so an interface value that is not a RoomDefaultType is
            // stored as null.
            set { this.RoomDefaultType = value as RoomDefaultType; }
        }
    }
}
