using System;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.DataContext;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices.SqlServer
{
    /// <summary>
    /// Points the container's <see cref="IDataContext"/> at an application database on SQL Server;
    /// the database services resolved after that work on it.
    /// </summary>
    public class DesktopApplicationDatabaseService : IDesktopApplicationDatabaseService
    {
        private readonly IUnityContainer container;

        private readonly IConfigurationServiceBase configuration;

        public DesktopApplicationDatabaseService(IUnityContainer container, IConfigurationServiceBase configuration)
        {
            this.container = container;
            this.configuration = configuration;
        }

        public void ReinitializeContext(string connectionString)
        {
            this.container.RegisterInstance<IDataContext>(new ApplicationDataContext(connectionString));
        }

        /// <summary>
        /// Opens the application database of the settings and, on success, makes it the data context.
        /// </summary>
        public SqlConnectionErrorType TryRegisterApplicationDataContext(out string errorMessage)
        {
            var context = new ApplicationDataContext(this.configuration.ApplicationConnectionString);
            try
            {
                context.Database.Connection.Open();
                context.Database.Connection.Close();
            }
            catch (Exception exception)
            {
                context.Dispose();
                errorMessage = exception.Message;
                return SqlServerDatabase.GetError(exception);
            }

            this.container.RegisterInstance<IDataContext>(context);
            errorMessage = null;
            return SqlConnectionErrorType.NoProcessing;
        }
    }
}
