using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Desktop.Core.Interfaces;

// In the namespace the callers' using lines name. It is kept in this assembly, not in
// Telbebex.Hotel.Core, because it returns IResultPartialViewModel of this assembly, which itself
// builds on Telbebex.Hotel.Core.
namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Gives the views of the outside services to the pages that host them.
    /// </summary>
    public interface IExternalServicesManager
    {
        /// <summary>
        /// Gets the view model of the identity documents reader, with its view; it hands on the
        /// data read from a document.
        /// </summary>
        Task<IResultPartialViewModel<IOCRIdentityCardData>> GetOCRPartialCustomerServicesItem();
    }
}
