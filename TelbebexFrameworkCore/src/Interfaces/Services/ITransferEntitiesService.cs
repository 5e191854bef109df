namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Carries entities from the active database into a newly created one.
    /// </summary>
    public interface ITransferEntitiesService
    {
        /// <summary>
        /// Reads the entities from the active database before the new one is created.
        /// </summary>
        void PrepareTransfer();

        /// <summary>
        /// Writes the prepared entities into the new database.
        /// </summary>
        void TransferEntities();
    }
}
