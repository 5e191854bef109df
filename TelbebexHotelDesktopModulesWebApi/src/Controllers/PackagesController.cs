/*
 * Serves a GET endpoint that fetches one package by main id from the injected database service. It
 * returns the package's id, name and item service descriptions, with 400 for a non-positive id and
 * 404 when no package is found.
 */
using Telbebex.Hotel.Core.Interfaces.Services;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    [RoutePrefix("api")]
    public class PackagesController : ApiController
    {
        private readonly IPackagesDatabaseService _packagesDatabaseService;

        public PackagesController(IPackagesDatabaseService packagesDatabaseService)
        {
            _packagesDatabaseService = packagesDatabaseService;
        }

        [HttpGet]
        [Route("packages/packageId={packageId}")]
        public async Task<IHttpActionResult> GetAllPackages(int packageId)
        {
            if (packageId <= 0)
            {
                return BadRequest($"Invalid packageId: {packageId}");
            }

            var package = await _packagesDatabaseService.GetPackageByMainId(packageId);

            if (package == null)
            {
                return NotFound();
            }

            // services becomes null when Items is null, and any item or item service that is null
            // adds a null entry to the list.
            var services = package.Items?.Select(i => i?.ServiceAndItem?.Description)?.ToList();

            var result = new { package.MainObjectId, package.Name, services };

            return Ok(result);
        }
    }
}
