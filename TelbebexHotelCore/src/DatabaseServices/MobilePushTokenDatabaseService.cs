/*
 * Stores device push tokens in the data context without saving: each write only adds, changes or
 * removes tracked rows, so a caller must save afterwards. Lookups by token go through FindAsync,
 * which checks the rows the context already holds before it queries the database. So calling
 * AddOrUpdateMobilePushToken twice for one new token in one unit of work changes a single row.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The push tokens of the mobile app's devices. Changes are saved by SaveChangesAsync.
    /// </summary>
    public class MobilePushTokenDatabaseService : DatabaseServiceBase, IMobilePushTokenDatabaseService
    {
        public MobilePushTokenDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public async Task AddOrUpdateMobilePushToken(string token, string platform)
        {
            MobilePushToken pushToken = await this.FindAsync(token);
            if (pushToken == null)
            {
                pushToken = new MobilePushToken { Token = token };
                this.Context.Set<MobilePushToken>().Add(pushToken);
            }

            // These are set on both paths, so a deactivated token becomes active again and takes
            // the latest platform.
            pushToken.Platform = platform;
            pushToken.IsActive = true;
        }

        public async Task DeactivateToken(string token)
        {
            MobilePushToken pushToken = await this.FindAsync(token);
            // An unknown token is ignored rather than reported.
            if (pushToken != null)
            {
                pushToken.IsActive = false;
            }
        }

        public async Task<IEnumerable<string>> GetActiveTokens()
        {
            // This query runs in the database, so changes not yet saved, such as a token just
            // deactivated, are not reflected.
            return await this.Context.Set<MobilePushToken>().Where(t => t.IsActive).Select(t => t.Token).ToListAsync();
        }

        public async Task DeleteMobilePushToken(string token)
        {
            MobilePushToken pushToken = await this.FindAsync(token);
            if (pushToken != null)
            {
                this.Context.Set<MobilePushToken>().Remove(pushToken);
            }
        }

        /// <summary>
        /// Gets the token's row, one added and not yet saved included, or null.
        /// </summary>
        private async Task<MobilePushToken> FindAsync(string token)
        {
            return this.Context.Set<MobilePushToken>().Local.FirstOrDefault(t => t.Token == token)
                ?? await this.Context.Set<MobilePushToken>().FirstOrDefaultAsync(t => t.Token == token);
        }
    }
}
