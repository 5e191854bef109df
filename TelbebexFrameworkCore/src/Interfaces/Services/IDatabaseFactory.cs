using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Creates a new database or makes a chosen one the active database.
    /// </summary>
    public interface IDatabaseFactory
    {
        /// <summary>
        /// Gets or sets a value indicating whether a created database is made the active one at once.
        /// </summary>
        bool CreateNewDatabaseOnly { get; set; }

        string NewCompanyName { get; set; }

        ITelbebexDatabase SelectedDatabase { get; set; }

        /// <summary>
        /// Creates a database for <see cref="NewCompanyName"/>.
        /// </summary>
        /// <param name="transferService">Transfers entities into the new database when the work ends; may be null.</param>
        void CreateNewDatabase(ITransferEntitiesService transferService);

        /// <summary>
        /// Makes <see cref="SelectedDatabase"/> the active database.
        /// </summary>
        /// <returns>True on success.</returns>
        bool ApplyChanges();
    }
}
