/*
 * Serves pricelist data over GET: a list of pricelists for a location, and the total price of a
 * stay computed by the injected pricelists service. The price is reachable through a
 * path-parameter route or a v1 route that binds a PricelistDTO from the query string. Each price
 * route checks dates and ids and answers 400 before any lookup.
 */
using Telbebex.Hotel.Core.Interfaces;
using Telbebex.Hotel.Core.Interfaces.DataTransferObjects;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    [RoutePrefix("api")]
    public class PricelistsController : ApiController
    {
        /// <summary>
        /// Used only to resolve the pricelist database service at request time.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IPricelistsService _pricelistService;

        public PricelistsController(IUnityContainer container, IPricelistsService pricelistService)
        {
            _container = container;
            _pricelistService = pricelistService;
        }

        [HttpGet]
        [Route("pricelists/locationId={locationId}")]
        public async Task<IHttpActionResult> GetAllPricelistsByLocationId(int locationId)
        {
            if (locationId <= 0)
            {
                return BadRequest($"Invalid locationId: {locationId}");
            }

            var pricelistsDbService = _container.Resolve<IPricelistDatabaseService>();
            var pricelists = await pricelistsDbService.GetAllPricelistsByLocationMainId(locationId);

            // Each pricelist is projected to its main id and name. PackageId falls back to 0 when
            // there is no package, and LocationId stays null when there is no location.
            var result = pricelists
                .Select(p => new
                {
                    p.MainObjectId,
                    p.Name,
                    PackageId = p.Package?.PackageId ?? 0,
                    LocationId = p.Location?.LocationId
                });

            return Ok(result);
        }

        /// <summary>
        /// children is bound from repeated query keys, so children=4&amp;children=9 gives the list
        /// [4, 9], which goes to the service with the other values.
        /// </summary>
        [HttpGet]
        [Route("pricelists/fromDate={fromDate}&toDate={toDate}&pricelistId={pricelistId}&roomTypeId={roomTypeId}&adults={adults}")]
        public async Task<IHttpActionResult> GetPricelistValue(
            string fromDate,
            string toDate,
            int pricelistId,
            int roomTypeId,
            int adults,
            [FromUri]List<int> children)
        {
            // Both strings are parsed with DateTime.TryParse under the current culture. A parse
            // failure, or a from that is not strictly earlier than to, gives 400, so equal dates
            // are rejected.
            if (!DateTime.TryParse(fromDate, out DateTime from) ||
                !DateTime.TryParse(toDate, out DateTime to) ||
                from >= to)
            {
                return BadRequest($"Invalid dates: fromDate: {fromDate} >= toDate: {toDate}");
            }

            if (pricelistId <= 0)
            {
                return BadRequest($"Invalid priceListId: {pricelistId}");
            }

            if (roomTypeId <= 0)
            {
                return BadRequest($"Invalid roomTypeId: {roomTypeId}");
            }

            decimal total = await _pricelistService.GetTotalPrice(from, to, pricelistId, roomTypeId, adults, children);

            return Ok(total);
        }

        [HttpGet]
        [Route("v1/pricelists")]
        public async Task<IHttpActionResult> GetPricelistValue([FromUri]PricelistDTO pricelistDTO)
        {
            if (pricelistDTO.FromDate >= pricelistDTO.ToDate)
            {
                return BadRequest($"Invalid dates: fromDate: {pricelistDTO.FromDate} >= toDate: {pricelistDTO.ToDate}");
            }

            if (pricelistDTO.PricelistId <= 0)
            {
                return BadRequest($"Invalid priceListId: {pricelistDTO.PricelistId}");
            }

            if (pricelistDTO.RoomId <= 0)
            {
                return BadRequest($"Invalid roomTypeId: {pricelistDTO.RoomId}");
            }

            // The DTO is passed as IPricelistDTO, so PricelistDTO must implement that interface
            // for the explicit cast to succeed at run time.
            var total = await _pricelistService.GetTotalPrice((IPricelistDTO)pricelistDTO);

            return Ok(total);
        }
    }
}
