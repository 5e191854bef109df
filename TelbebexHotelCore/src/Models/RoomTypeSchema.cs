/*
 * Data-contract entity for a room type schema, holding a maximum head count and an optional link
 * to an extended room type. The pricing and reservation code uses its key as the room type when
 * matching services and items.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A room type schema: how many people a room type takes.
    /// </summary>
    [DataContract]
    public class RoomTypeSchema : IRoomTypeSchema
    {
        [DataMember]
        [Key]
        public int RoomTypeSchemaId { get; set; }

        [DataMember]
        public int MaxNumberOfPeople { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? RoomExtendedTypeId { get; set; }

        public virtual RoomExtendedType RoomExtendedType { get; set; }

        IRoomExtendedType IRoomTypeSchema.RoomExtendedType
        {
            get { return this.RoomExtendedType; }
            // The as-cast setter stores null for any other implementation of the interface.
            set { this.RoomExtendedType = value as RoomExtendedType; }
        }
    }
}
