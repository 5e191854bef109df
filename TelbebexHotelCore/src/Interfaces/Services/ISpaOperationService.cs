using System;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Spa operations domain service.
    /// </summary>
    public interface ISpaOperationService
    {
        /// <summary>
        /// Tells whether the premises can take a spa operation on the date between the times.
        /// </summary>
        /// <param name="spaOperationId">The spa operation being edited, left out of the check; 0 for a new one.</param>
        Task<PremisesAvailabilityType> HasSpaOperationForThePeriod(int spaOperationId, DateTime date, TimeSpan startTime, TimeSpan endTime, IPremises premises);
    }
}
