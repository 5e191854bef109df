using System;
using System.Data.SqlClient;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;

namespace Telbebex.Hotel.Core.DatabaseServices.SqlServer
{
    /// <summary>
    /// Checks a SQL Server for the values the user typed, and whether it has the catalog database.
    /// </summary>
    public class CatalogDatabaseScriptingService : ICatalogDatabaseScriptingService
    {
        private readonly string server;

        private readonly string user;

        private readonly string password;

        public CatalogDatabaseScriptingService(string server, string user, string password)
        {
            this.server = server;
            this.user = user;
            this.password = password;
        }

        public SqlConnectionErrorType ConnectionError { get; private set; }

        public bool MustCreateDatabase { get; private set; }

        /// <summary>
        /// Connects to the server; on success tells whether the catalog database is missing.
        /// </summary>
        public bool ValidateConnection()
        {
            try
            {
                using (var connection = new SqlConnection(SqlServerDatabase.GetConnectionString(this.server, this.user, this.password, "master")))
                {
                    connection.Open();
                    this.MustCreateDatabase = SqlServerDatabase.Scalar(connection, "SELECT DB_ID(@name)", new SqlParameter("@name", CatalogDatabase.Name)) == null;
                }

                this.ConnectionError = SqlConnectionErrorType.NoProcessing;
                return true;
            }
            catch (Exception exception) when (exception is SqlException || exception is InvalidOperationException || exception is ArgumentException)
            {
                this.ConnectionError = SqlServerDatabase.GetError(exception);
                return false;
            }
        }

        /// <summary>
        /// Gets the connection string of the catalog database on this server.
        /// </summary>
        public string GetConnectionString()
        {
            return SqlServerDatabase.GetConnectionString(this.server, this.user, this.password, CatalogDatabase.Name);
        }
    }
}
