using System;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Models;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Services
{
    /// <summary>
    /// Gives the mobile scheduler today's figures: the reservations arriving today and how many of
    /// them are accommodated, the stays departing today and how many have departed, and today's
    /// payments. Cancelled reservations and room blockings are not counted.
    /// </summary>
    public class OperationSchedulerService : IOperationSchedulerService
    {
        private readonly IDataContext _context;
        private readonly IReportsService _reportsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationSchedulerService"/> class.
        /// </summary>
        public OperationSchedulerService(IDataContext context, IReportsService reportsService)
        {
            _context = context;
            _reportsService = reportsService;
        }

        /// <summary>
        /// <see cref="IOperationSchedulerService.GetOperationSchedulerStatisticsDataAsync"/>
        /// </summary>
        public async Task<OperationSchedulerModel> GetOperationSchedulerStatisticsDataAsync()
        {
            DateTime today = ApplicationDate.Now.Date;
            DateTime tomorrow = today.AddDays(1);
            var operations = _context.Set<Operation>()
                .Where(o => (o.FromDate >= today && o.FromDate < tomorrow) || (o.ToDate >= today && o.ToDate < tomorrow))
                .ToList()
                .Where(o => !(o is BlockingOperation) && o.State?.Identifier != (int)OperationStateType.Deleted)
                .ToList();
            var arrivals = operations.Where(o => o.FromDate.Date == today).ToList();
            var departures = operations.Where(o => o.ToDate.Date == today).ToList();

            return new OperationSchedulerModel
            {
                ReservationsAccomodatedModel = new ReservationsAccomodatedModel
                {
                    ReservationsCountToday = arrivals.Count,
                    AccomodatedCountToday = arrivals.Count(o => o.State?.Identifier == (int)OperationStateType.CheckedIn || o.State?.Identifier == (int)OperationStateType.CheckedOut),
                },
                DeparturesDeparturedModel = new DeparturesDeparturedModel
                {
                    DeparturesCount = departures.Count,
                    DeparturedCount = departures.Count(o => o.State?.Identifier == (int)OperationStateType.CheckedOut),
                },
                Payments = await _reportsService.GetPaymentsByPeriod(today, today),
            };
        }
    }
}
