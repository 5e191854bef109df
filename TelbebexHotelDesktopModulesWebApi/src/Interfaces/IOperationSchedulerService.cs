using System.Threading.Tasks;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces
{
    /// <summary>
    /// Represents an interface for operating with the Operation scheduler
    /// </summary>
    public interface IOperationSchedulerService
    {
        /// <summary>
        /// Gets an instance of <see cref="OperationSchedulerModel"/> asynchronously
        /// </summary>
        /// <returns>An instance of <see cref="OperationSchedulerModel"/></returns>
        Task<OperationSchedulerModel> GetOperationSchedulerStatisticsDataAsync();
    }
}
