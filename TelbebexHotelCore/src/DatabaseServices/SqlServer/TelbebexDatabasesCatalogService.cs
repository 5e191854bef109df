/*
 * Keeps every row of the catalog's Databases table in memory and filters the rows by product on
 * each call. The first GetAll after construction or after Refresh reads the whole table; later
 * calls reuse that list for any product id. Once ReinitializeContext sets a connection string, it
 * replaces the one from the configuration.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Models;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Framework.Core.Interfaces.Services;

namespace Telbebex.Hotel.Core.DatabaseServices.SqlServer
{
    /// <summary>
    /// Reads the product databases from the catalog database of the server (the Databases table).
    /// A failure is thrown as the SqlException the callers read the error number from.
    /// </summary>
    public class TelbebexDatabasesCatalogService : ITelbebexDatabasesCatalogService
    {
        private readonly IConfigurationServiceBase configuration;

        /// <summary>
        /// Null until ReinitializeContext is called; while it is null, the configuration's catalog
        /// connection string is used.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Null means the table has not been read yet; once read, it holds the rows of all
        /// products.
        /// </summary>
        private List<ITelbebexDatabase> databases;

        public TelbebexDatabasesCatalogService(IConfigurationServiceBase configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Gets the databases of the product that the catalog lists; read once until a refresh.
        /// </summary>
        public IEnumerable<ITelbebexDatabase> GetAll(short productId)
        {
            if (this.databases == null)
            {
                var read = new List<ITelbebexDatabase>();
                // Opened only when the list is empty, so a cached list never touches the database.
                using (var connection = new SqlConnection(this.connectionString ?? this.configuration.DatabasesCatalogConnectionString))
                using (var command = new SqlCommand("SELECT Name, CompanyName, ProductId, Version, Code FROM dbo.Databases", connection))
                {
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            read.Add(new TelbebexDatabase
                            {
                                Name = reader.GetString(0),
                                CompanyName = reader.GetString(1),
                                ProductId = reader.IsDBNull(2) ? (short?)null : reader.GetInt16(2),
                                Version = reader.IsDBNull(3) ? null : reader.GetString(3),
                                Code = reader.IsDBNull(4) ? null : reader.GetString(4)
                            });
                        }
                    }
                }

                // Assigned only after the whole read succeeds, so a failed read leaves the list
                // null and the next call reads again.
                this.databases = read;
            }

            // Rows whose ProductId is null never match, because a null short? equals no short
            // value.
            return this.databases.FindAll(d => d.ProductId == productId);
        }

        public void ReinitializeContext(string connectionString)
        {
            // Clearing the list makes the next GetAll read from the new server.
            this.connectionString = connectionString;
            this.Refresh();
        }

        public void Refresh()
        {
            this.databases = null;
        }
    }
}
