using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Operation items database service.
    /// </summary>
    public interface IOperationItemsDatabaseService : IDataModelService
    {
        Task<IOperationItem> GetOperationItemByIdAsync(int operationItemId);

        /// <summary>
        /// Gets the operation item that sells the service and item.
        /// </summary>
        Task<IOperationItem> GetOperationItemByServiceAndItem(IServiceAndItem serviceAndItem);
    }
}
