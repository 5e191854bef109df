using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A service or item that can be charged on an operation.
    /// </summary>
    public interface IServiceAndItem
    {
        int ServiceAndItemId { get; set; }

        ServiceAndItemsType Identifier { get; set; }

        string Description { get; set; }

        IRoomTypeSchema RoomTypeSchema { get; set; }
    }
}
