using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;
using System.Threading;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Pricelists database service.
    /// </summary>
    public interface IPricelistDatabaseService : IDataModelService
    {
        Task<IEnumerable<IPricelist>> GetAllPricelistsByLocationMainId(int locationMainId);

        Task<IPricelist> GetPricelistByMainId(int mainId);

        /// <summary>
        /// Gets the pricelist of the MainObjectId as this service's context holds it.
        /// </summary>
        Task<IPricelist> GetContextPricelistByMainId(int mainId);

        IEnumerable<IPricelist> GetAllPricelists();

        Task<IEnumerable<IPricelist>> GetAllPricelistsAsync(CancellationToken cancellationToken);
    }
}
