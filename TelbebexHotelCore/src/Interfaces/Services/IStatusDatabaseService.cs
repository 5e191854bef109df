using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Statuses database service.
    /// </summary>
    public interface IStatusDatabaseService : IDataModelService
    {
        /// <summary>
        /// Gets the status with the identifier, held by this service's context.
        /// </summary>
        IStatus GetContextStatusObject(StatusCodeId statusCode);
    }
}
