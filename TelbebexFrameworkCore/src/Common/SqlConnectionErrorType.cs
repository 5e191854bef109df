namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// The database connection state. The values are SQL Server error numbers (SqlException.Number),
    /// so a number can be cast to this type; the program's own states lie outside that range.
    /// </summary>
    public enum SqlConnectionErrorType
    {
        /// <summary>No error.</summary>
        NoProcessing = 0,

        /// <summary>A connection to the server could not be established (SQL Server inaccessible).</summary>
        VisibleProcessing = -1,

        /// <summary>The SQL Server instance could not be opened.</summary>
        ServerConnectionError = 2,

        /// <summary>The network path was not found (the computer is inaccessible).</summary>
        ServerNotConnected = 53,

        /// <summary>The server principal cannot access the database.</summary>
        DatabaseAccessError = 916,

        /// <summary>The database requested by the login cannot be opened.</summary>
        DatabaseNotFound = 4060,

        /// <summary>The login was refused.</summary>
        AccessDenied = 18452,

        /// <summary>Login failed for the user.</summary>
        InvalidUserId = 18456,

        /// <summary>The database could not be updated to the program's version (program's own state).</summary>
        DatabaseUpdateError = 50001,

        /// <summary>The database is not a valid database of the product (program's own state).</summary>
        ValidationError = 50002
    }
}
