/*
 * Reads the advance lines of an operation account from the data context.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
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
    /// Operation accounts.
    /// </summary>
    public class OperationAccountDatabaseService : DatabaseServiceBase, IOperationAccountDatabaseService
    {
        public OperationAccountDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the account's lines whose item is an advance.
        /// </summary>
        public async Task<IEnumerable<IOperationAccountDetail>> GetAllAdvancesByAccount(IOperationAccount account)
        {
            // The account must be the OperationAccount entity; any other implementation fails the
            // cast with InvalidCastException.
            int accountId = ((OperationAccount)account).OperationAccountId;
            // The null checks on the item and its service keep lines without them out of the
            // result. An account with no advances gives an empty list.
            return await this.Context.Set<OperationAccountDetail>()
                .Where(d => d.OperationAccountId == accountId && d.OperationItem != null && d.OperationItem.ServiceAndItem != null
                    && d.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.Advance)
                .ToListAsync();
        }
    }
}
