/*
 * Stores and reads spa operations through the shared data context. AddSpaOperation only stages a
 * new row in the context, while the two reads query the database. The date-range read widens both
 * ends to whole days.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Spa operations (bookings of premises).
    /// </summary>
    public class SpaOperationDatabaseService : DatabaseServiceBase, ISpaOperationDatabaseService
    {
        public SpaOperationDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public void AddSpaOperation(ISpaOperation spaOperation)
        {
            // The cast needs the concrete SpaOperation model; any other implementation of the
            // interface throws InvalidCastException.
            this.Context.Set<SpaOperation>().Add((SpaOperation)spaOperation);
        }

        public async Task<ISpaOperation> GetSpaOperationById(int spaOperationId)
        {
            return await this.Context.Set<SpaOperation>().FirstOrDefaultAsync(s => s.SpaOperationId == spaOperationId);
        }

        public async Task<IEnumerable<ISpaOperation>> GetAllSpaOperationsAsync(DateTime fromDate, DateTime toDate)
        {
            DateTime from = fromDate.Date;
            // The end moves to the start of the next day so the whole last day is included. For
            // example, day 3 at 14:00 to day 5 at 09:00 becomes day 3 at 00:00 up to, but not
            // including, day 6 at 00:00.
            DateTime to = toDate.Date.AddDays(1);
            return await this.Context.Set<SpaOperation>().Where(s => s.Date >= from && s.Date < to).ToListAsync();
        }
    }
}
