/*
 * Finds prepayments by the dates of the account lines that hold them, because prepayments carry no
 * date of their own. A single query filters the lines, projects them to their prepayments, removes
 * duplicates and loads each payment document.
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
    /// Prepayments (advances). A prepayment has no date of its own: it takes the date of the account
    /// line that holds it.
    /// </summary>
    public class PrepaymentDatabaseService : DatabaseServiceBase, IPrepaymentDatabaseService
    {
        public PrepaymentDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public async Task<IEnumerable<IPrepayment>> GetAllPrepaymentsByPeriod(DateTime fromDate, DateTime toDate)
        {
            // The period is whole days: from midnight of fromDate up to, but not including,
            // midnight after toDate. For example, fromDate at 15:00 and toDate at 09:00 two days
            // later cover all three days.
            DateTime from = fromDate.Date;
            DateTime to = toDate.Date.AddDays(1);
            // Distinct returns a prepayment once, however many of its lines fall in the period. If
            // nothing matches, the list is empty.
            return await this.Context.Set<OperationAccountDetail>()
                .Where(d => d.Prepayment != null && d.Date >= from && d.Date < to)
                .Select(d => d.Prepayment)
                .Distinct()
                .Include(p => p.PaymentDocument)
                .ToListAsync();
        }
    }
}
