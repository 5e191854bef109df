/*
 * Serves two GET report routes over a date range, one for daily busyness and one for payments.
 * Both are built by the injected reports service after the same date check.
 */
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    public class ReportsController : ApiController
    {
        private IReportsService _reportsService;

        public ReportsController(IReportsService reportsService)
        {
            _reportsService = reportsService;
        }

        [HttpGet]
        [Route("api/reports/busyness/fromDate={fromDate}&toDate={toDate}")]
        public async Task<IHttpActionResult> GetBusynessByPeriod(string fromDate, string toDate)
        {
            DateTime from;
            // TryParse leaves DateTime.MinValue on failure, which is what the Year == 1 check
            // below catches.
            DateTime.TryParse(fromDate, out from);

            DateTime to;
            DateTime.TryParse(toDate, out to);

            // A range where from equals to passes, since only from > to is rejected.
            if (from.Year == 1 || to.Year == 1 || from > to)
            {
                return BadRequest($"Invalid dates");
            }

            var busynessReport = new List<BusynessReportModel>();

            // The service fills the list passed in rather than returning one, so the list must
            // exist before the call. Its rows are then sorted by Date for the response.
            await _reportsService.InitializeOccupiedRoomsDataCollection(from, to, busynessReport);
            return Ok(busynessReport.OrderBy(r => r.Date));
        }

        [HttpGet]
        [Route("api/reports/payments/fromDate={fromDate}&toDate={toDate}")]
        public async Task<IHttpActionResult> GetPaymentsByPeriod(string fromDate, string toDate)
        {
            DateTime from;
            DateTime.TryParse(fromDate, out from);

            DateTime to;
            DateTime.TryParse(toDate, out to);

            if (from.Year == 1 || to.Year == 1 || from > to)
            {
                return BadRequest($"Invalid dates");
            }

            var payments = await _reportsService.GetPaymentsByPeriod(from, to);
            return Ok(payments);
        }
    }
}
