using Telbebex.Framework.Core.Common;

namespace Telbebex.Framework.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Creates, checks, backs up and restores the application databases on a server.
    /// </summary>
    public interface IApplicationDatabaseScriptingService
    {
        /// <summary>
        /// Gets the error of the last failed check.
        /// </summary>
        SqlConnectionErrorType ConnectionError { get; }

        /// <summary>
        /// Gets the name of the database created last.
        /// </summary>
        string DatabaseName { get; }

        bool ValidateConnection(string databaseName);

        bool ValidateDatabaseConnection(string databaseName);

        void CreateDefaultDatabase(string culture);

        CreateDatabaseResult CreateNewDatabase(string companyName, string culture);

        bool BackupDatabase(string databaseName, string backupFilePath);

        /// <summary>
        /// Restores a backup.
        /// </summary>
        /// <param name="backupFilePath">The backup file.</param>
        /// <param name="restoredDatabaseName">Receives the name of the restored database.</param>
        bool RestoreDatabaseBackup(string backupFilePath, ref string restoredDatabaseName);
    }
}
