/*
 * Finds operation items in the data context by their own id, or by the service and item they
 * belong to, and gives null when none matches.
 */
using System.Data.Entity;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Operation items: the rooms, premises and services that operations are made on.
    /// </summary>
    public class OperationItemsDatabaseService : DatabaseServiceBase, IOperationItemsDatabaseService
    {
        public OperationItemsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public async Task<IOperationItem> GetOperationItemByIdAsync(int operationItemId)
        {
            return await this.Context.Set<OperationItem>().FirstOrDefaultAsync(i => i.OperationItemId == operationItemId);
        }

        public async Task<IOperationItem> GetOperationItemByServiceAndItem(IServiceAndItem serviceAndItem)
        {
            // A missing service and item gives null instead of running a query.
            if (serviceAndItem == null)
            {
                return null;
            }

            // Only the ServiceAndItem entity passes this cast.
            int serviceAndItemId = ((ServiceAndItem)serviceAndItem).ServiceAndItemId;
            // There is no ordering, so when several items share the service and item, which one is
            // returned is up to the database.
            return await this.Context.Set<OperationItem>().FirstOrDefaultAsync(i => i.ServiceAndItemId == serviceAndItemId);
        }
    }
}
