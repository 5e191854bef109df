/*
 * A room of a location, stored as a kind of OperationItem, so it uses OperationItemId as its key
 * and inherits the link to a service and item. It adds a number, status, capacity, building and
 * floor, a non-nullable MainObjectId, and an optional location that is serialized as its id only.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A room of a location; its type is the service and item it is sold as.
    /// </summary>
    [DataContract]
    public class Room : OperationItem, IRoom
    {
        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public RoomStatusTypes RoomStatus { get; set; }

        [DataMember]
        public int Capacity { get; set; }

        [DataMember]
        public int MainObjectId { get; set; }

        [DataMember]
        public string BuildingNumber { get; set; }

        [DataMember]
        public string Floor { get; set; }

        [DataMember]
        public int? LocationId { get; set; }

        public virtual Location Location { get; set; }

        ILocation IRoom.Location
        {
            get { return this.Location; }
            set { this.Location = value as Location; }
        }
    }
}
