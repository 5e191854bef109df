/*
 * Manages the product's databases on one SQL Server, using the server, user and password given at
 * construction. It checks that a database exists and is listed, creates a new one under a free
 * name, and backs up and restores databases. Each method opens its own short-lived connection,
 * mostly through Run, which records failures in ConnectionError instead of throwing. Creating or
 * restoring first makes sure the catalog database and its Databases table exist, then lists the
 * database there. ConnectionError and DatabaseName are left for the caller to read after a call.
 */
using System;
using System.Data.SqlClient;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.DataContext;

namespace Telbebex.Hotel.Core.DatabaseServices.SqlServer
{
    /// <summary>
    /// Checks, creates, backs up and restores the application databases on a SQL Server, and keeps
    /// the catalog database that lists them.
    /// </summary>
    public class ApplicationDatabaseScriptingService : IApplicationDatabaseScriptingService
    {
        /// <summary>
        /// Server, user and password go into every connection string this class builds; only the
        /// database name changes from call to call.
        /// </summary>
        private readonly string server;

        private readonly string user;

        private readonly string password;

        /// <summary>
        /// Supplies the product id and version written to the catalog, and the default name new
        /// databases start from.
        /// </summary>
        private readonly IDesktopProductIdentifiers productIdentifiers;

        public ApplicationDatabaseScriptingService(string server, string user, string password, IDesktopProductIdentifiers productIdentifiers)
        {
            this.server = server;
            this.user = user;
            this.password = password;
            this.productIdentifiers = productIdentifiers;
        }

        /// <summary>
        /// Run sets NoProcessing once a connection opens, or the error read from a failure; later
        /// steps and catch blocks can overwrite it.
        /// </summary>
        public SqlConnectionErrorType ConnectionError { get; private set; }

        /// <summary>
        /// Set only by a successful CreateNewDatabase.
        /// </summary>
        public string DatabaseName { get; private set; }

        /// <summary>
        /// Connects to the server and checks that it has the database.
        /// </summary>
        public bool ValidateConnection(string databaseName)
        {
            // Connects to master, so the connection works even when the database is missing and
            // the check can report DatabaseNotFound.
            return this.Run("master", connection =>
            {
                // DB_ID gives NULL for an unknown name, and Scalar turns that NULL into null.
                if (SqlServerDatabase.Scalar(connection, "SELECT DB_ID(@name)", new SqlParameter("@name", databaseName)) == null)
                {
                    this.ConnectionError = SqlConnectionErrorType.DatabaseNotFound;
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Opens the database itself, then checks that the catalog lists it as this product's.
        /// </summary>
        public bool ValidateDatabaseConnection(string databaseName)
        {
            // Only opening the database matters here; a failure leaves Run's error in place and
            // skips the catalog check.
            if (!this.Run(databaseName, connection => true))
            {
                return false;
            }

            bool listed = false;
            // If the catalog cannot be opened, listed stays false, so the error becomes
            // ValidationError.
            bool catalogOpened = this.Run(CatalogDatabase.Name, connection =>
            {
                // COUNT(*) comes back as an int; the row must match both the name and this
                // product's id.
                listed = (int)SqlServerDatabase.Scalar(
                    connection,
                    "SELECT COUNT(*) FROM dbo.Databases WHERE Name = @name AND ProductId = @productId",
                    new SqlParameter("@name", databaseName),
                    new SqlParameter("@productId", this.productIdentifiers.ProductId)) > 0;
                return true;
            });

            if (!listed)
            {
                this.ConnectionError = SqlConnectionErrorType.ValidationError;
            }

            return catalogOpened && listed;
        }

        /// <summary>
        /// Creates the catalog database and the first application database of a server.
        /// </summary>
        public void CreateDefaultDatabase(string culture)
        {
            // The product name is given as the company name, and the creation result is not passed
            // on.
            this.CreateNewDatabase(this.productIdentifiers.ProductName, culture);
        }

        /// <summary>
        /// Creates a database under a free name: Entity Framework makes the tables of the model, the
        /// seed the first rows, and the catalog lists it for the company. The seed's names are the
        /// program's own whatever the culture.
        /// </summary>
        public CreateDatabaseResult CreateNewDatabase(string companyName, string culture)
        {
            try
            {
                // The catalog comes first so that AddToCatalog has a table to insert into once the
                // database exists.
                this.EnsureCatalog();

                string name = null;
                this.Run("master", connection =>
                {
                    name = this.productIdentifiers.DefaultDatabase;
                    // Tries the default name, then the default name with 2, 3 and so on appended.
                    // With D and D2 taken, the loop checks D, D2 and D3, and stops at D3.
                    for (int i = 2; SqlServerDatabase.Scalar(connection, "SELECT DB_ID(@name)", new SqlParameter("@name", name)) != null; i++)
                    {
                        name = this.productIdentifiers.DefaultDatabase + i;
                    }

                    return true;
                });

                // The connection string names the new database; Database.Create makes it with the
                // model's tables, and the context is disposed before the catalog is touched.
                using (var context = new ApplicationDataContext(SqlServerDatabase.GetConnectionString(this.server, this.user, this.password, name)))
                {
                    context.Database.Create();
                    DatabaseSeed.Fill(context);
                }

                // The new database is listed under the company name that was passed in.
                this.AddToCatalog(name, companyName);
                this.DatabaseName = name;
                return CreateDatabaseResult.Success;
            }
            catch (Exception exception)
            {
                // Any exception ends here, including failures from EnsureCatalog and AddToCatalog,
                // which throw rather than go through Run.
                this.ConnectionError = SqlServerDatabase.GetError(exception);
                return CreateDatabaseResult.Fails;
            }
        }

        /// <summary>
        /// BACKUP runs on the server, so the path is on the server's disks; WITH INIT overwrites
        /// the backup sets already in the file.
        /// </summary>
        public bool BackupDatabase(string databaseName, string backupFilePath)
        {
            return this.Run("master", connection =>
            {
                SqlServerDatabase.Execute(
                    connection,
                    "BACKUP DATABASE @name TO DISK = @path WITH INIT",
                    new SqlParameter("@name", databaseName),
                    new SqlParameter("@path", backupFilePath));
                return true;
            });
        }

        /// <summary>
        /// Restores the database the backup holds, under its own name, over the one of that name if
        /// there is one, and lists it in the catalog when it is not yet.
        /// </summary>
        public bool RestoreDatabaseBackup(string backupFilePath, ref string restoredDatabaseName)
        {
            string name = null;
            bool restored = this.Run("master", connection =>
            {
                // RESTORE HEADERONLY returns one row per backup set in the file; only the first
                // row's DatabaseName is read.
                using (var command = new SqlCommand("RESTORE HEADERONLY FROM DISK = @path", connection))
                {
                    command.Parameters.AddWithValue("@path", backupFilePath);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        reader.Read();
                        name = (string)reader["DatabaseName"];
                    }
                }

                // The open connections of the program and of others would stop the restore.
                SqlServerDatabase.Execute(
                    connection,
                    "IF DB_ID(@name) IS NOT NULL BEGIN DECLARE @sql nvarchar(max) = N'ALTER DATABASE ' + QUOTENAME(@name) + N' SET SINGLE_USER WITH ROLLBACK IMMEDIATE'; EXEC (@sql); END",
                    new SqlParameter("@name", name));
                // WITH REPLACE lets the restore overwrite an existing database of the same name.
                SqlServerDatabase.Execute(
                    connection,
                    "RESTORE DATABASE @name FROM DISK = @path WITH REPLACE",
                    new SqlParameter("@name", name),
                    new SqlParameter("@path", backupFilePath));
                return true;
            });

            // Runs whether or not the restore worked, and drops pooled connections that the
            // single-user switch and the restore cut off on the server.
            SqlConnection.ClearAllPools();
            if (!restored)
            {
                return false;
            }

            try
            {
                this.EnsureCatalog();
                // A restored database uses its own name as the company name; a database already
                // listed keeps its existing row.
                this.AddToCatalog(name, name);
            }
            catch (SqlException exception)
            {
                // Only SqlException is caught here; other exceptions from the catalog steps reach
                // the caller.
                this.ConnectionError = SqlServerDatabase.GetError(exception);
                return false;
            }

            // The ref value changes only on success; on failure the caller's value is left as it
            // was.
            restoredDatabaseName = name;
            return true;
        }

        /// <summary>
        /// Opens a connection to the database and runs the work; a failure is kept as the error.
        /// </summary>
        private bool Run(string database, Func<SqlConnection, bool> work)
        {
            // Exceptions other than SqlException, InvalidOperationException and ArgumentException
            // reach the caller; exceptions thrown inside work go through the same filter.
            try
            {
                using (var connection = new SqlConnection(SqlServerDatabase.GetConnectionString(this.server, this.user, this.password, database)))
                {
                    connection.Open();
                    // Set after Open and before work, so work can still overwrite it, as
                    // ValidateConnection does with DatabaseNotFound.
                    this.ConnectionError = SqlConnectionErrorType.NoProcessing;
                    return work(connection);
                }
            }
            catch (Exception exception) when (exception is SqlException || exception is InvalidOperationException || exception is ArgumentException)
            {
                this.ConnectionError = SqlServerDatabase.GetError(exception);
                return false;
            }
        }

        /// <summary>
        /// Makes the catalog database and its table only when they are missing, so repeated calls
        /// do no harm; it throws on failure, so callers wrap it in try.
        /// </summary>
        private void EnsureCatalog()
        {
            using (var connection = new SqlConnection(SqlServerDatabase.GetConnectionString(this.server, this.user, this.password, "master")))
            {
                connection.Open();
                // CREATE DATABASE cannot take a variable, so CreateDatabase builds the statement
                // with QUOTENAME and runs it with EXEC.
                SqlServerDatabase.Execute(connection, "IF DB_ID(@name) IS NULL BEGIN " + SqlServerDatabase.CreateDatabase + " END", new SqlParameter("@name", CatalogDatabase.Name));
                // The table has to be created inside the catalog database, hence the switch once
                // that database exists.
                connection.ChangeDatabase(CatalogDatabase.Name);
                SqlServerDatabase.Execute(connection, SqlServerDatabase.CreateCatalogTable);
            }
        }

        private void AddToCatalog(string name, string companyName)
        {
            using (var connection = new SqlConnection(SqlServerDatabase.GetConnectionString(this.server, this.user, this.password, CatalogDatabase.Name)))
            {
                connection.Open();
                // Name is the table's primary key; the IF NOT EXISTS guard keeps an already listed
                // name from failing the insert.
                SqlServerDatabase.Execute(
                    connection,
                    "IF NOT EXISTS (SELECT 1 FROM dbo.Databases WHERE Name = @name) INSERT dbo.Databases (Name, CompanyName, ProductId, Version) VALUES (@name, @companyName, @productId, @version)",
                    new SqlParameter("@name", name),
                    new SqlParameter("@companyName", companyName),
                    new SqlParameter("@productId", this.productIdentifiers.ProductId),
                    new SqlParameter("@version", this.productIdentifiers.ProductVersion));
            }
        }
    }
}
