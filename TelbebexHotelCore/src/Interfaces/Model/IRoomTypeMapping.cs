namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A room and rate plan of a HotelRunner property, mapped to a local room extended type and
    /// price list.
    /// </summary>
    public interface IRoomTypeMapping
    {
        int ExternalRoomId { get; set; }

        string InventoryCode { get; set; }

        string AvailabilityGroup { get; set; }

        string RoomCode { get; set; }

        string RoomName { get; set; }

        string RoomDescription { get; set; }

        bool IsMaster { get; set; }

        bool IsAvailabilityUpdatable { get; set; }

        bool IsPriceUpdatable { get; set; }

        bool IsRestrictionsUpdatable { get; set; }

        int ExternalRatePlanId { get; set; }

        string RateCode { get; set; }

        string RatePlanName { get; set; }

        /// <summary>
        /// Gets or sets the id of the HotelRunner property.
        /// </summary>
        string PropertyId { get; set; }

        /// <summary>
        /// Gets or sets the local room extended type id the room is mapped to; 0 when unmapped.
        /// </summary>
        int LocalRoomId { get; set; }
    }
}
