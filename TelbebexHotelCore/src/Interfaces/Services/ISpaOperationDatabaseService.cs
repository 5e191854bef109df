using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Spa operations database service.
    /// </summary>
    public interface ISpaOperationDatabaseService : IDataModelService
    {
        void AddSpaOperation(ISpaOperation spaOperation);

        Task<ISpaOperation> GetSpaOperationById(int spaOperationId);

        /// <summary>
        /// Gets the spa operations whose date lies between the dates, both included.
        /// </summary>
        Task<IEnumerable<ISpaOperation>> GetAllSpaOperationsAsync(DateTime fromDate, DateTime toDate);
    }
}
