using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.TVSystem
{
    /// <summary>
    /// Bill data trnasfer object
    /// </summary>
    public class BillDTO
    {
        /// <summary>
        /// Gets or sets number of the room
        /// </summary>
        public string RoomNumber { get; set; }

        /// <summary>
        /// Gets or sets collection of bill details
        /// </summary>
        public List<BillDetail> Details { get; set; }
    }
}
