/*
 * Reports whether the application database can be reached by passing the question to the data
 * context it is given.
 */
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.DataContext;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// <see cref="IApplicationDatabaseService"/>
    /// </summary>
    public class ApplicationDatabaseService : IApplicationDatabaseService
    {
        private readonly IDataContext dataContext;

        public ApplicationDatabaseService(IDataContext dataContext)
        {
            this.dataContext = dataContext;
        }

        /// <summary>
        /// <see cref="IApplicationDatabaseService.ContextInitialized"/>
        /// </summary>
        public bool ContextInitialized()
        {
            // ApplicationDataContext.Exists turns DbException and DataException into false, so an
            // unreachable server reads here as not initialized instead of throwing.
            return this.dataContext.Exists();
        }
    }
}
