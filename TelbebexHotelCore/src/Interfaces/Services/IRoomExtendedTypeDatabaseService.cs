using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Extended room types database service.
    /// </summary>
    public interface IRoomExtendedTypeDatabaseService : IDataModelService
    {
        /// <summary>
        /// Gets the extended room type of the Identifier as this service's context holds it, or null.
        /// </summary>
        IRoomExtendedType GetContextRoomTypeByIndentifier(int identifier);

        IEnumerable<IRoomExtendedType> GetAllRooms();

        /// <summary>
        /// Gets the copy of the room extended type held by this service's context.
        /// </summary>
        IRoomExtendedType GetContextRoom(IRoomExtendedType roomExtendedType);
    }
}
