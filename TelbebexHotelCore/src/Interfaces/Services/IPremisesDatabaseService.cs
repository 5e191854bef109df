using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Premises database service.
    /// </summary>
    public interface IPremisesDatabaseService : IDataModelService
    {
        /// <summary>
        /// Gets the premises whose service and item is of the type, deleted ones among them.
        /// </summary>
        Task<IEnumerable<IPremises>> GetAllPremisesByTypeAsync(ServiceAndItemsType type, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the premises of the OperationItemId, or null.
        /// </summary>
        Task<IPremises> GetPremisesById(int premisesId);

        Task<bool> HasPremisesWithThatId(int premisesId);
    }
}
