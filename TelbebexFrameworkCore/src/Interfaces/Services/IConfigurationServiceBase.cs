using Telbebex.Core.Interfaces.Model;
using Telbebex.Framework.Core.Common;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// The program's configuration: the local settings file, the settings kept in the database and
    /// the database connection.
    /// </summary>
    public interface IConfigurationServiceBase
    {
        /// <summary>
        /// Gets the connection string to the application database.
        /// </summary>
        string ApplicationConnectionString { get; }

        /// <summary>
        /// Gets the connection string to the catalog database.
        /// </summary>
        string DatabasesCatalogConnectionString { get; }

        /// <summary>
        /// Gets or sets the database connection state.
        /// </summary>
        SqlConnectionErrorType DatabaseConnectionState { get; set; }

        /// <summary>
        /// Gets the local setting of the given key, or null when there is none.
        /// </summary>
        object GetLocalConfiguration(string key);

        /// <summary>
        /// Sets the local setting of the given key and saves the settings file.
        /// </summary>
        void SetLocalConfiguration(string key, object value);

        /// <summary>
        /// Gets the database setting of the given key that belongs to no user.
        /// </summary>
        string GetDatabaseConfigurationWithoutUser(string key);

        /// <summary>
        /// Shows the choose database dialog.
        /// </summary>
        void ShowChooseDatabaseDialog();

        /// <summary>
        /// Gets the currently active database.
        /// </summary>
        ITelbebexDatabase GetActiveCompany();

        /// <summary>
        /// Loads the application skin from the settings and applies it to the application.
        /// </summary>
        void LoadApplicationSkinFromSettings();
    }
}
