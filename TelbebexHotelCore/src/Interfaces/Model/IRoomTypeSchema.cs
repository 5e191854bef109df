namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The schema of a room type.
    /// </summary>
    public interface IRoomTypeSchema
    {
        int MaxNumberOfPeople { get; set; }

        int RoomTypeSchemaId { get; set; }

        string Description { get; set; }

        IRoomExtendedType RoomExtendedType { get; set; }
    }
}
