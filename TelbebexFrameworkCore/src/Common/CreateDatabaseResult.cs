namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// The result of creating a new database.
    /// </summary>
    public enum CreateDatabaseResult
    {
        Success,

        Fails
    }
}
