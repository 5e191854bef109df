using Telbebex.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Document types database service.
    /// </summary>
    public interface IDocumentTypesDatabaseService : INomenclatureService<IDocumentType>
    {
    }
}
