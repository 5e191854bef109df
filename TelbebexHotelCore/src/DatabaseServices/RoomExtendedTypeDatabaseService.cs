using System.Collections.Generic;
using System.Linq;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The room extended types (the room types the channel managers sell), known by their
    /// identifier.
    /// </summary>
    public class RoomExtendedTypeDatabaseService : DatabaseServiceBase, IRoomExtendedTypeDatabaseService
    {
        public RoomExtendedTypeDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the room extended type of the identifier, or null.
        /// </summary>
        public IRoomExtendedType GetContextRoomTypeByIndentifier(int identifier)
        {
            return this.Context.Set<RoomExtendedType>().FirstOrDefault(t => t.Identifier == identifier);
        }

        public IEnumerable<IRoomExtendedType> GetAllRooms()
        {
            return this.Context.Set<RoomExtendedType>().ToList();
        }

        /// <summary>
        /// Gets this context's room extended type of the given one's identifier, or null.
        /// </summary>
        public IRoomExtendedType GetContextRoom(IRoomExtendedType roomExtendedType)
        {
            return roomExtendedType == null ? null : this.GetContextRoomTypeByIndentifier(roomExtendedType.Identifier);
        }
    }
}
