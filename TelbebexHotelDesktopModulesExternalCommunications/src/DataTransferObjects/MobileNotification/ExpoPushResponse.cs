using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.MobileNotification
{
    /// <summary>
    /// Represents data transfer object for expo push response
    /// </summary>
    public class ExpoPushResponse
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public List<ExpoPushResult> Data { get; set; }
    }
}
