using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Payments made on account lines.
    /// </summary>
    public class OperationPaymentDatabaseService : DatabaseServiceBase, IOperationPaymentDatabaseService
    {
        public OperationPaymentDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Adds the payment; one made without a status is in force (Current).
        /// </summary>
        public void AddPayment(IOperationPayment payment)
        {
            var entity = (OperationPayment)payment;
            if (entity.EntityStatus == null)
            {
                IStatus current = this.CreateService<IStatusDatabaseService>().GetContextStatusObject(StatusCodeId.Current)
                    ?? throw new InvalidOperationException("The database has no status for entities in force.");
                payment.Status = current;
                entity.StatusId = current.StatusId;
            }

            this.Context.Set<OperationPayment>().Add(entity);
        }

        /// <summary>
        /// Gets the payments, not voided, made on a day between the dates, both included.
        /// </summary>
        public async Task<IEnumerable<IOperationPayment>> GetAllOperationPaymentsByPeriod(DateTime fromDate, DateTime toDate)
        {
            DateTime from = fromDate.Date;
            DateTime to = toDate.Date.AddDays(1);
            return await this.Context.Set<OperationPayment>().Where(p => p.Date >= from && p.Date < to && !p.IsVoid).ToListAsync();
        }
    }
}
