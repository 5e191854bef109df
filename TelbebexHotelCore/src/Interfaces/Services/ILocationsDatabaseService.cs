using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Locations database service.
    /// </summary>
    public interface ILocationsDatabaseService : IDataModelService
    {
        Task<IEnumerable<ILocation>> GetAllAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the active locations the active user works in.
        /// </summary>
        IEnumerable<ILocation> GetAllActiveByUser();

        /// <summary>
        /// Gets the active locations the active user works in.
        /// </summary>
        Task<IEnumerable<ILocation>> GetAllActiveByUserAsync();

        /// <summary>
        /// Gets the location with the main object id, or null.
        /// </summary>
        ILocation GetLocationById(int mainObjectId);

        /// <summary>
        /// Gets the main object id of the location with the id.
        /// </summary>
        int GetLocationMainObjId(int locationId);

        /// <summary>
        /// Gets the ids of the locations that have rooms of the room extended type.
        /// </summary>
        IEnumerable<int?> GetLocationIdsByRoomType(int roomTypeIdentifier);
    }
}
