using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Database service of the push tokens of the mobile app's devices.
    /// </summary>
    public interface IMobilePushTokenDatabaseService : IDataModelService
    {
        /// <summary>
        /// Adds the token of the platform, or makes the known token active again.
        /// </summary>
        Task AddOrUpdateMobilePushToken(string token, string platform);

        Task DeactivateToken(string token);

        /// <summary>
        /// Gets the push tokens of the devices that receive notifications.
        /// </summary>
        Task<IEnumerable<string>> GetActiveTokens();

        /// <summary>
        /// Deletes the push token; the deletion is saved by SaveChangesAsync.
        /// </summary>
        Task DeleteMobilePushToken(string token);
    }
}
