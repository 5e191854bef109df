using System.Linq;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The guests' identity documents and their kinds.
    /// </summary>
    public class IdentityDocumentsDatabaseService : DatabaseServiceBase, IIdentityDocumentsDatabaseService
    {
        public IdentityDocumentsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the identity document type of the identifier, or null.
        /// </summary>
        public IIdentityDocumentType GetContextIdentityDocumentType(IdentityDocumentTypeEnum identityDocumentType)
        {
            return this.Context.Set<IdentityDocumentType>().FirstOrDefault(t => t.Identifier == identityDocumentType);
        }
    }
}
