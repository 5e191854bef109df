using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The premises (spa rooms and the like) that operations take, known by their operation item id.
    /// </summary>
    public class PremisesDatabaseService : DatabaseServiceBase, IPremisesDatabaseService
    {
        public PremisesDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the premises, deleted ones too, whose service is of the type.
        /// </summary>
        public async Task<IEnumerable<IPremises>> GetAllPremisesByTypeAsync(ServiceAndItemsType type, CancellationToken cancellationToken)
        {
            return await this.Context.Set<Premises>().Where(p => p.ServiceAndItem != null && p.ServiceAndItem.Identifier == type).ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Gets the premises of the id, or null.
        /// </summary>
        public async Task<IPremises> GetPremisesById(int premisesId)
        {
            return await this.Context.Set<Premises>().FirstOrDefaultAsync(p => p.OperationItemId == premisesId);
        }

        /// <summary>
        /// Tells whether premises of the id exist and are not deleted.
        /// </summary>
        public Task<bool> HasPremisesWithThatId(int premisesId)
        {
            return this.Context.Set<Premises>().AnyAsync(p => p.OperationItemId == premisesId && !p.IsDeleted);
        }
    }
}
