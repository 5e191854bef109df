using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using System.Threading;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Services and items database service.
    /// </summary>
    public interface IServiceAndItemsDatabaseService : IDataModelService
    {
        Task<IEnumerable<IServiceAndItem>> GetAllByGroupType(ServiceAndItemGroupTypes groupType);

        Task<IEnumerable<IServiceAndItem>> GetAllByServiceAndItemsType(ServiceAndItemsType type);

        /// <summary>
        /// Gets the service and item of the ServiceAndItemId, or null.
        /// </summary>
        Task<IServiceAndItem> GetByIdAsync(int serviceAndItemId);

        Task<IEnumerable<IServiceAndItem>> GetAllAsync(CancellationToken cancellationToken);
    }
}
