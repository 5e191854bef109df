/*
 * Reads meal-plan packages from the data context and leaves out any flagged as deleted. One method
 * returns a single package found by main object id, and the other loads the full list.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The packages (meal plans) that are not deleted.
    /// </summary>
    public class PackagesDatabaseService : DatabaseServiceBase, IPackagesDatabaseService
    {
        public PackagesDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the package of the main object id, or null.
        /// </summary>
        public async Task<IPackage> GetPackageByMainId(int mainId)
        {
            // Returns null when no undeleted package has the id. No ordering is applied, so if
            // several match, the database decides which one comes back.
            return await this.Context.Set<Package>().FirstOrDefaultAsync(p => !p.IsDeleted && p.MainObjectId == mainId);
        }

        public async Task<IEnumerable<IPackage>> GetAllAsync(CancellationToken cancellationToken)
        {
            // The whole result is loaded into a list before returning. If nothing matches, the
            // list is empty. The token can cancel the query.
            return await this.Context.Set<Package>().Where(p => !p.IsDeleted).ToListAsync(cancellationToken);
        }
    }
}
