namespace Telbebex.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Methods for working with database application
    /// </summary>
    public interface IApplicationDatabaseService
    {
        /// <summary>
        /// Reports whether the database context has been set up yet.
        /// </summary>
        bool ContextInitialized();
    }
}
