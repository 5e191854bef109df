using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Methods and properties for working with bank's addresses
    /// </summary>
    public interface IAddressesDatabaseService : IDataModelService
    {
        /// <summary>
        /// Add address to database
        /// </summary>
        /// <param name="address">Address</param>
        void AddAddress(IAddress address);

        /// <summary>
        /// Check about address availability in the context
        /// </summary>
        /// <param name="address">Address</param>
        /// <returns>If address available in context - return it. If not - information with empty matherial about address </returns>
        IAddress GetContextAddress(IAddress address);

        /// <summary>
        /// Delete address from database
        /// </summary>
        /// <param name="address">Address</param>
        void DeleteAddress(IAddress address);
    }
}
