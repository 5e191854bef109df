using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Prepayments database service.
    /// </summary>
    public interface IPrepaymentDatabaseService : IDataModelService
    {
        /// <summary>
        /// Gets the prepayments of the period, with their payment documents.
        /// </summary>
        Task<IEnumerable<IPrepayment>> GetAllPrepaymentsByPeriod(DateTime fromDate, DateTime toDate);
    }
}
