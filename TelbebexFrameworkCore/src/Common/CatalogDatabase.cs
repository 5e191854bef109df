namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// The catalog database that lists the product databases on a server.
    /// </summary>
    public static class CatalogDatabase
    {
        /// <summary>
        /// The catalog database name (Initial Catalog of its connection string).
        /// </summary>
        public const string Name = "TelbebexCatalog";
    }
}
