using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Scheduler
{
    /// <summary>
    /// One operation as the mobile scheduler shows it.
    /// </summary>
    public interface ISchedulerDTO
    {
        string Number { get; set; }

        int OperationId { get; set; }

        List<INightInfo> Nights { get; set; }

        OperationStateType State { get; set; }

        string TitularName { get; set; }
    }
}
