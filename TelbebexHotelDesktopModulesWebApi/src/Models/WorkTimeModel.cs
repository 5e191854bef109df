using System;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents a work time model.
    /// </summary>
    public class WorkTimeModel
    {
        /// <summary>
        /// Gets or sets the from time of the model.
        /// </summary>
        public TimeSpan FromTime { get; set; }

        /// <summary>
        /// Gets or sets the to time of the model.
        /// </summary>
        public TimeSpan ToTime { get; set; }

        /// <summary>
        /// Gets or sets the time range.
        /// </summary>
        public TimeSpan TimeRange { get; set; }
    }
}
