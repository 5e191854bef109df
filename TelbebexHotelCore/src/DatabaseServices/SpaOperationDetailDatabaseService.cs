/*
 * Stages spa operation details in the shared data context; nothing here saves them.
 */
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The services of the spa operations.
    /// </summary>
    public class SpaOperationDetailDatabaseService : DatabaseServiceBase, ISpaOperationDetailDatabaseService
    {
        public SpaOperationDetailDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public void AddSpaOperationDetail(ISpaOperationDetail spaOperationDetail)
        {
            // The cast needs the concrete SpaOperationDetail model; any other implementation of
            // the interface throws InvalidCastException.
            this.Context.Set<SpaOperationDetail>().Add((SpaOperationDetail)spaOperationDetail);
        }
    }
}
