using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The hotel's locations (properties) and the ones the active user works in.
    /// </summary>
    public class LocationsDatabaseService : DatabaseServiceBase, ILocationsDatabaseService
    {
        public LocationsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public async Task<IEnumerable<ILocation>> GetAllAsync(CancellationToken cancellationToken)
        {
            return await this.Context.Set<Location>().ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Gets the active locations of the active user; a user given no locations, or no user
        /// logged in, works in all of them (as the Web API's list of a user's locations does).
        /// </summary>
        public IEnumerable<ILocation> GetAllActiveByUser()
        {
            return this.GetActiveUserLocations().ToList();
        }

        public async Task<IEnumerable<ILocation>> GetAllActiveByUserAsync()
        {
            return await this.GetActiveUserLocations().ToListAsync();
        }

        public ILocation GetLocationById(int mainObjectId)
        {
            return this.Context.Set<Location>().FirstOrDefault(l => l.MainObjectId == mainObjectId);
        }

        /// <summary>
        /// Gets the main object id of the location with the id, or 0 when there is none.
        /// </summary>
        public int GetLocationMainObjId(int locationId)
        {
            return this.Context.Set<Location>().Where(l => l.LocationId == locationId).Select(l => l.MainObjectId).FirstOrDefault();
        }

        public IEnumerable<int?> GetLocationIdsByRoomType(int roomTypeIdentifier)
        {
            return this.Context.Set<Room>()
                .Where(r => r.ServiceAndItem != null && r.ServiceAndItem.RoomTypeSchema != null && r.ServiceAndItem.RoomTypeSchema.RoomExtendedType != null
                    && r.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomTypeIdentifier)
                .Select(r => r.LocationId)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Gets the query of the active locations of the active user.
        /// </summary>
        private IQueryable<Location> GetActiveUserLocations()
        {
            var activeUser = this.Container.Resolve<IUsersService>().ActiveUser;
            var user = this.CreateService<IUsersDatabaseServiceBase>().GetContextUser(activeUser) as IExtendedUser;
            List<int> locationIds = user?.Locations?.Select(l => l.LocationId).ToList();
            IQueryable<Location> active = this.Context.Set<Location>().Where(l => l.IsActive);
            return locationIds != null && locationIds.Count > 0 ? active.Where(l => locationIds.Contains(l.LocationId)) : active;
        }
    }
}
