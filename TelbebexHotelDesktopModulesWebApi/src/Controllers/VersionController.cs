/*
 * Exposes one endpoint, open without authentication, that returns the product name, version and
 * fix number from the injected identifiers.
 */
using Telbebex.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.Common;
using System.Web.Http;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    public class VersionController : ApiController
    {
        private readonly IProductIdentifiers _productIdentifiers;

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionController" /> class.
        /// </summary>
        /// <param name="productIdentifiers">An instance of <see cref="IDesktopProductIdentifiers"/>.</param>
        public VersionController(IDesktopProductIdentifiers productIdentifiers)
        {
            _productIdentifiers = productIdentifiers;
        }

        [HttpGet]
        [Route("api/version")]
        [OverrideAuthentication]
        public IHttpActionResult GetVersion()
        {
            // Values are joined with single spaces into one plain string.
            return Ok($"{_productIdentifiers.ProductName} {_productIdentifiers.ProductVersion} {_productIdentifiers.FixNumber}");
        }
    }
}
