/*
 * Holds the fields bound from a request body to create an operation. These are a date with start
 * and end times, the premises, employee and customer ids, the chosen service ids, an optional
 * amount and free-text notes.
 */
using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.InputModels
{
    public class SpaOperationInputModel
    {
        public DateTime Date { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public int PremisesId { get; set; }
        public int EmployeeId { get; set; }
        public IEnumerable<int> Services { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// Nullable, so an omitted amount can be told apart from zero.
        /// </summary>
        public decimal? Amount { get; set; }
        public string AdditionalInfo { get; set; }
    }
}
