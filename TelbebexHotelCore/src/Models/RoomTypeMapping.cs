/*
 * Data-contract entity that ties a channel manager's room and rate plan, held by their external
 * ids, codes and names, to a local room. Flags record whether availability, price and restrictions
 * are updatable.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// The mapping of a channel manager's room type and rate plan to a local room type.
    /// </summary>
    [DataContract]
    public class RoomTypeMapping : IRoomTypeMapping
    {
        [DataMember]
        [Key]
        public int RoomTypeMappingId { get; set; }

        [DataMember]
        public int ExternalRoomId { get; set; }

        [DataMember]
        public string InventoryCode { get; set; }

        [DataMember]
        public string AvailabilityGroup { get; set; }

        [DataMember]
        public string RoomCode { get; set; }

        [DataMember]
        public string RoomName { get; set; }

        [DataMember]
        public string RoomDescription { get; set; }

        [DataMember]
        public bool IsMaster { get; set; }

        [DataMember]
        public bool IsAvailabilityUpdatable { get; set; }

        [DataMember]
        public bool IsPriceUpdatable { get; set; }

        [DataMember]
        public bool IsRestrictionsUpdatable { get; set; }

        [DataMember]
        public int ExternalRatePlanId { get; set; }

        [DataMember]
        public string RateCode { get; set; }

        [DataMember]
        public string RatePlanName { get; set; }

        [DataMember]
        public string PropertyId { get; set; }

        /// <summary>
        /// Stored as a plain integer, since this class has no navigation property to a local
        /// entity.
        /// </summary>
        [DataMember]
        public int LocalRoomId { get; set; }
    }
}
