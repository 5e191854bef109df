using Telbebex.Framework.Core.Common;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// The database page of the settings window.
    /// </summary>
    public interface IDatabaseSettingsPage : ISettingsPage, IDatabaseFactory
    {
        /// <summary>
        /// Gets or sets a value indicating whether the page is shown after a failed connection.
        /// </summary>
        bool ConnectionFailMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether the page's values differ from the stored ones.
        /// </summary>
        bool IsDatabaseChanged { get; }

        string SelectedCompanyName { get; }

        /// <summary>
        /// Shows the given connection error on the page.
        /// </summary>
        void SetError(SqlConnectionErrorType connectionError);

        /// <summary>
        /// Saves the database settings (both base interfaces name this method).
        /// </summary>
        new bool ApplyChanges();
    }
}
