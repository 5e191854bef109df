/*
 * Looks up the Status row whose Identifier matches a status code, through the shared data context.
 */
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Model;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Services;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Statuses of the records.
    /// </summary>
    public class StatusDatabaseService : DatabaseServiceBase, IStatusDatabaseService
    {
        public StatusDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public IStatus GetContextStatusObject(StatusCodeId statusCode)
        {
            // The enum becomes a plain int before the query. With no matching row the result is
            // null, which makes UsersDatabaseService.DeleteUser throw.
            int identifier = (int)statusCode;
            return this.Context.Set<Status>().FirstOrDefault(s => s.Identifier == identifier);
        }
    }
}
