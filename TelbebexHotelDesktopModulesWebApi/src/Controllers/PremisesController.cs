/*
 * Returns premises of the reserve-item type as flat PremisesModel objects over two GET routes: one
 * for all premises and one for a single location. Both load the full list from the injected
 * premises database service and drop entries flagged as deleted. The location route also filters
 * in memory, and both hand the result to GenerateModels for mapping.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    public class PremisesController : ApiController
    {
        private readonly IPremisesDatabaseService _premisesDbService;

        public PremisesController(IPremisesDatabaseService premisesDbService)
        {
            _premisesDbService = premisesDbService; 
        }

        [HttpGet]
        [Route("api/spa/premises/")]
        public async Task<IHttpActionResult> GetAllPremises()
        {
            var allPremises = await _premisesDbService.GetAllPremisesByTypeAsync(ServiceAndItemsType.ReserveItem, CancellationToken.None);

            var premises = GenerateModels(allPremises.Where(p => !p.IsDeleted));

            return Ok(premises);
        }

        /// <summary>
        /// This overload is chosen by the route that carries a location id. The id is compared
        /// against each premises' Location.MainObjectId only after every premises has been loaded.
        /// </summary>
        [HttpGet]
        [Route("api/spa/premises/locationId={locationId}")]
        public async Task<IHttpActionResult> GetAllPremises(int locationId)
        {
            if (locationId <= 0)
            {
                return BadRequest($"Invalid locationId : {locationId}");
            }

            var allPremises = await _premisesDbService.GetAllPremisesByTypeAsync(ServiceAndItemsType.ReserveItem, CancellationToken.None);

            var premises = GenerateModels(allPremises.Where(p => !p.IsDeleted && p.Location.MainObjectId == locationId));

            return Ok(premises);
        }

        /// <summary>
        /// Maps lazily: the Select runs when the serializer enumerates the result, copying each
        /// premises, its location and its type into nested models. The type identifier is cast to
        /// int and paired with its description. A null sequence yields null instead of an empty
        /// list.
        /// </summary>
        private IEnumerable<PremisesModel> GenerateModels(IEnumerable<IPremises> premises)
        {
            if (premises == null)
            {
                return null;
            }

            return premises.Select(p => new PremisesModel
            {
                PremisesId = p.OperationItemId,
                Number = p.Number,
                PremisesName = p.Name,
                Capacity = p.Capacity,
                Description = p.Description,
                Location = new LocationPartialModel
                {
                    LocationId = p.Location.MainObjectId,
                    LocationName = p.Location.Name
                },
                PremisesType = new PremisesTypeModel
                {
                    PremisesTypeIdentifier = (int)p.ServiceAndItem.Identifier,
                    PremisesTypeName = p.ServiceAndItem.Description
                }
            });
        }
    }
}
