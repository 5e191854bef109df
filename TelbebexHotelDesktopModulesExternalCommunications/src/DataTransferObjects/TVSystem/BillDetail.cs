using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.TVSystem
{
    /// <summary>
    /// Bill detail data transfer object
    /// </summary>
    public class BillDetail
    {
        /// <summary>
        /// Gets or sets timestamp of the bill detail
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets name of the bill detail
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets price of the bill detail
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Gets or sets total quantity of the bill detail
        /// </summary>
        public int Quantity { get; set; }
    }
}
