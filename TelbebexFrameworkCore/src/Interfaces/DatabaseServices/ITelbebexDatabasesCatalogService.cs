using System.Collections.Generic;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Framework.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Reads the catalog of the product databases on the server.
    /// </summary>
    public interface ITelbebexDatabasesCatalogService
    {
        /// <summary>
        /// Gets the databases of the given product.
        /// </summary>
        IEnumerable<ITelbebexDatabase> GetAll(short productId);

        /// <summary>
        /// Points the service at the catalog database of the given connection string.
        /// </summary>
        void ReinitializeContext(string connectionString);

        /// <summary>
        /// Drops what was read, so the next read queries the catalog again.
        /// </summary>
        void Refresh();
    }
}
