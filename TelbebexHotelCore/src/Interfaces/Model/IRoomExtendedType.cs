namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An extended room type (the type a channel manager sells), built on a default room type.
    /// </summary>
    public interface IRoomExtendedType
    {
        int Identifier { get; set; }

        string ExtendedTypeName { get; set; }

        IRoomDefaultType RoomDefaultType { get; set; }

        int RoomExtendedTypeId { get; set; }
    }
}
