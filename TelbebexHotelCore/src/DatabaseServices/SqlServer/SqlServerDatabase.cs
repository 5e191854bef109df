using System;
using System.Data.SqlClient;
using Telbebex.Framework.Core.Common;

namespace Telbebex.Hotel.Core.DatabaseServices.SqlServer
{
    /// <summary>
    /// What the SQL Server services share: the connection strings, the catalog table and the reading
    /// of a failure as a <see cref="SqlConnectionErrorType"/>.
    /// </summary>
    internal static class SqlServerDatabase
    {
        /// <summary>
        /// The catalog table: one row per product database on the server.
        /// </summary>
        public const string CreateCatalogTable =
            "IF OBJECT_ID(N'dbo.Databases') IS NULL CREATE TABLE dbo.Databases (Name nvarchar(128) NOT NULL PRIMARY KEY, " +
            "CompanyName nvarchar(256) NOT NULL, ProductId smallint NULL, Version nvarchar(32) NULL, Code nvarchar(64) NULL)";

        /// <summary>
        /// Creates a database named by the @name parameter.
        /// </summary>
        public const string CreateDatabase = "DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@name); EXEC (@sql);";

        public static string GetConnectionString(string server, string user, string password, string database)
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = server ?? string.Empty,
                InitialCatalog = database,
                PersistSecurityInfo = true,
                UserID = user ?? string.Empty,
                Password = password ?? string.Empty,
                MultipleActiveResultSets = true
            };
            return builder.ConnectionString;
        }

        /// <summary>
        /// Gets the error of a failed connection or command: the SQL Server error number, else
        /// (the server could not be reached or the connection string is wrong) VisibleProcessing.
        /// </summary>
        public static SqlConnectionErrorType GetError(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is SqlException sqlException)
                {
                    return sqlException.Number == 0 ? SqlConnectionErrorType.VisibleProcessing : (SqlConnectionErrorType)sqlException.Number;
                }
            }

            return SqlConnectionErrorType.VisibleProcessing;
        }

        /// <summary>
        /// Runs a command that returns one value.
        /// </summary>
        public static object Scalar(SqlConnection connection, string commandText, params SqlParameter[] parameters)
        {
            using (var command = new SqlCommand(commandText, connection))
            {
                command.Parameters.AddRange(parameters);
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>
        /// Runs a command that returns no rows; BACKUP and RESTORE may run long, so with no time-out.
        /// </summary>
        public static void Execute(SqlConnection connection, string commandText, params SqlParameter[] parameters)
        {
            using (var command = new SqlCommand(commandText, connection) { CommandTimeout = 0 })
            {
                command.Parameters.AddRange(parameters);
                command.ExecuteNonQuery();
            }
        }
    }
}
