using Telbebex.Framework.Core.Common;

namespace Telbebex.Framework.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Checks the connection to a server and its catalog database.
    /// </summary>
    public interface ICatalogDatabaseScriptingService
    {
        /// <summary>
        /// Gets the error of the last failed check.
        /// </summary>
        SqlConnectionErrorType ConnectionError { get; }

        /// <summary>
        /// Gets a value indicating whether the server has no catalog database yet.
        /// </summary>
        bool MustCreateDatabase { get; }

        bool ValidateConnection();

        string GetConnectionString();
    }
}
