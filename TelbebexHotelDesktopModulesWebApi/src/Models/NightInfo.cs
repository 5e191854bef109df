using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Scheduler;
using System;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    ///<inheritdoc/>
    public class NightInfo : INightInfo
    {
        ///<inheritdoc/>
        public DateTime Date { get; set; }

        ///<inheritdoc/>
        public int? RoomId { get; set; }
    }
}
