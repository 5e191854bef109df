namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// The database schemes
  /// </summary>
  public interface ITelbebexDatabase
    {
        /// <summary>
        /// Gets or sets the name which corresponds to property Database in the connection string of the configuration file (Core.config).
        /// </summary>
        /// <value>
        /// The name of the telbebex database.
        /// </value>
        string Name
        {
            // This must match the Database value of the connection string. If it differs, it
            // points at another database.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        /// <value>
        /// The name of the company.
        /// </value>
        string CompanyName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the product identifier.
        /// </summary>
        /// <value>
        /// The product identifier.
        /// </value>
        short? ProductId
        {
            // Nullable: null means no product is assigned.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        string Version
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the code which corresponds to the file name of database schema of products (.mdb) (can be in FrozenFish folder).
        /// </summary>
        /// <value>
        /// Code from wizard which corresponds to .mdb file.
        /// </value>
        string Code
        {
            // This must match the file name of the product's database schema file. If the two
            // differ, the schema cannot be found.
            get;
            set;
        }
    }
}
