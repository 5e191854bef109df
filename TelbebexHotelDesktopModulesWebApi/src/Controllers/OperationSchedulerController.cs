/*
 * Exposes GET api/statistics. It awaits the injected scheduler service's statistics data and
 * returns it unchanged with 200. The controller keeps no state besides that service.
 */
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    public class OperationSchedulerController : ApiController
    {
        private readonly IOperationSchedulerService _operationSchedulerService;

        public OperationSchedulerController(IOperationSchedulerService operationsService)
        {
            _operationSchedulerService = operationsService;
        }

        [HttpGet]
        [Route("api/statistics")]
        public async Task<IHttpActionResult> GetOperationSchedulerStatisticsByDay()
        {
            var schedulerData = await _operationSchedulerService.GetOperationSchedulerStatisticsDataAsync();

            return Ok(schedulerData);
        }
    }
}
