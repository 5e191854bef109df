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
    /// The price lists that are not deleted.
    /// </summary>
    public class PricelistDatabaseService : DatabaseServiceBase, IPricelistDatabaseService
    {
        public PricelistDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        private IQueryable<Pricelist> Pricelists
        {
            get { return this.Context.Set<Pricelist>().Where(p => !p.IsDeleted); }
        }

        public async Task<IEnumerable<IPricelist>> GetAllPricelistsByLocationMainId(int locationMainId)
        {
            return await this.Pricelists.Where(p => p.Location != null && p.Location.MainObjectId == locationMainId).ToListAsync();
        }

        /// <summary>
        /// Gets the price list of the main object id, or null.
        /// </summary>
        public async Task<IPricelist> GetPricelistByMainId(int mainId)
        {
            return await this.Pricelists.FirstOrDefaultAsync(p => p.MainObjectId == mainId);
        }

        /// <summary>
        /// Gets the price list of the main object id in this context, added ones included, or null.
        /// </summary>
        public async Task<IPricelist> GetContextPricelistByMainId(int mainId)
        {
            return this.Context.Set<Pricelist>().Local.FirstOrDefault(p => !p.IsDeleted && p.MainObjectId == mainId)
                ?? await this.Pricelists.FirstOrDefaultAsync(p => p.MainObjectId == mainId);
        }

        public IEnumerable<IPricelist> GetAllPricelists()
        {
            return this.Pricelists.ToList();
        }

        public async Task<IEnumerable<IPricelist>> GetAllPricelistsAsync(CancellationToken cancellationToken)
        {
            return await this.Pricelists.ToListAsync(cancellationToken);
        }
    }
}
