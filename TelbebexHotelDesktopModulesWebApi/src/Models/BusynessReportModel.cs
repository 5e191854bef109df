using System;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Data model for rooms busyness report
    /// </summary>
    public class BusynessReportModel
    {
        /// <summary>
        /// Gets or sets the date
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the occupied count
        /// </summary>
        public int OccupiedCount { get; set; }

        /// <summary>
        /// Gets or sets the available count
        /// </summary>
        public int AvailableCount { get; set; }

        /// <summary>
        /// Gets or sets blocked count
        /// </summary>
        public int BlockedCount { get; set; }
    }
}
