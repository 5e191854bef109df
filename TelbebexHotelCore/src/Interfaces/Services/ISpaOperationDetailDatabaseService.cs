/*
 * Declares a spa operation details database service that adds one method to those of
 * IDataModelService.
 */
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Spa operation details database service.
    /// </summary>
    public interface ISpaOperationDetailDatabaseService : IDataModelService
    {
        void AddSpaOperationDetail(ISpaOperationDetail spaOperationDetail);
    }
}
