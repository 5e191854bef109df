using System;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;

namespace Telbebex.Hotel.Core.Services
{
    /// <summary>
    /// Spa operations domain service.
    /// </summary>
    public class SpaOperationService : ISpaOperationService
    {
        private readonly IDataContext context;

        public SpaOperationService(IDataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// <see cref="ISpaOperationService.HasSpaOperationForThePeriod"/>: the premises are blocked
        /// when a blocking operation on them holds the date; they are not free when another spa
        /// operation on them, not cancelled, meets the times on that date. Unknown (null) premises
        /// hold nothing and are free. A
        /// spa operation's premises are read from its navigation property when it is set (the Web
        /// API sets only that one), else from its key.
        /// </summary>
        public Task<PremisesAvailabilityType> HasSpaOperationForThePeriod(int spaOperationId, DateTime date, TimeSpan startTime, TimeSpan endTime, IPremises premises)
        {
            int premisesId = premises?.OperationItemId ?? 0;
            bool blocked = this.context.Set<Operation>().OfType<BlockingOperation>()
                .Where(o => o.OperationItemId == premisesId).ToList()
                .Any(o => o.FromDate.Date <= date.Date && date.Date <= o.ToDate.Date
                    && (o.State == null || o.State.Identifier != (int)OperationStateType.Deleted));
            if (blocked)
            {
                return Task.FromResult(PremisesAvailabilityType.Blocked);
            }

            bool taken = this.context.Set<SpaOperation>()
                .Where(s => (s.Premises != null ? s.Premises.OperationItemId : s.PremisesId) == premisesId && s.SpaOperationId != spaOperationId).ToList()
                .Any(s => s.Date.Date == date.Date && s.StartTime < endTime && startTime < s.EndTime
                    && (s.State == null || s.State.Identifier != (int)OperationStateType.Deleted));
            return Task.FromResult(taken ? PremisesAvailabilityType.NotFreeHourAtThatPeriod : PremisesAvailabilityType.Free);
        }
    }
}
