using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Operation accounts database service.
    /// </summary>
    public interface IOperationAccountDatabaseService
    {
        /// <summary>
        /// Gets the advance charges of the account.
        /// </summary>
        Task<IEnumerable<IOperationAccountDetail>> GetAllAdvancesByAccount(IOperationAccount account);
    }
}
