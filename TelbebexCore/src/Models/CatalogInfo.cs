namespace Telbebex.Core.Models
{
    /// <summary>
    /// Holds the catalog version string, with no other state.
    /// </summary>
    public class CatalogInfo
    {
        /// <summary>
        /// Gets or sets a property, that indicates current version of the Catalog
        /// </summary>
        public string CatalogVersion { get; set; }
    }
}
