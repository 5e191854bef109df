/*
 * Operation payments database service that adds a payment and lists the payments of a period
 * between two dates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Operation payments database service.
    /// </summary>
    public interface IOperationPaymentDatabaseService : IDataModelService
    {
        void AddPayment(IOperationPayment payment);

        /// <summary>
        /// Both dates bound the period whose payments are returned.
        /// </summary>
        Task<IEnumerable<IOperationPayment>> GetAllOperationPaymentsByPeriod(DateTime fromDate, DateTime toDate);
    }
}
