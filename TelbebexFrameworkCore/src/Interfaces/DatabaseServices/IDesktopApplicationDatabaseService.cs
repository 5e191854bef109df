using Telbebex.Framework.Core.Common;

namespace Telbebex.Framework.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Holds the data context of the application database.
    /// </summary>
    public interface IDesktopApplicationDatabaseService
    {
        /// <summary>
        /// Points the data context at the database of the given connection string.
        /// </summary>
        void ReinitializeContext(string connectionString);

        /// <summary>
        /// Registers the application data context again.
        /// </summary>
        /// <param name="errorMessage">The error message when it fails.</param>
        /// <returns><see cref="SqlConnectionErrorType.NoProcessing"/> on success; otherwise the error.</returns>
        SqlConnectionErrorType TryRegisterApplicationDataContext(out string errorMessage);
    }
}
