using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Scheduler;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    ///<inheritdoc/>
    public class SchedulerDTO : ISchedulerDTO
    {
        ///<inheritdoc/>
        public string Number { get; set; }

        ///<inheritdoc/>
        public int OperationId { get; set; }

        ///<inheritdoc/>
        public List<INightInfo> Nights { get; set; }

        ///<inheritdoc/>
        public OperationStateType State { get; set; }

        ///<inheritdoc/>
        public string TitularName { get; set; }
    }
}
