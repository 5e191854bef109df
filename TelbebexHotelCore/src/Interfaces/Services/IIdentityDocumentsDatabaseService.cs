using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Identity documents database service.
    /// </summary>
    public interface IIdentityDocumentsDatabaseService : IDataModelService
    {
        /// <summary>
        /// Gets the identity document type of the kind, held by this service's context.
        /// </summary>
        IIdentityDocumentType GetContextIdentityDocumentType(IdentityDocumentTypeEnum identityDocumentType);
    }
}
