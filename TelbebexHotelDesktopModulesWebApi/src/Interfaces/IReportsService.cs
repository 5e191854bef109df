using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces
{
    /// <summary>
    /// Represents an interface for operating with the Reports
    /// </summary>
    public interface IReportsService
    {
        /// <summary>
        /// Gets a list of <see cref="PaymentsData"/> for the selected dates asynchronously
        /// </summary>
        /// <param name="fromDate">The start date</param>
        /// <param name="toDate">The end date</param>
        /// <returns>A list of <see cref="PaymentsData"/></returns>
        Task<List<PaymentsData>> GetPaymentsByPeriod(DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Initializes the BusynessReportModel asynchronously
        /// </summary>
        /// <param name="fromDate">The start date</param> 
        /// <param name="toDate">The end date</param>
        /// <param name="busynessReports">A list of <see cref="BusynessReportModel"/></param>
        /// <returns>A <see cref="Task"/></returns>
        Task InitializeOccupiedRoomsDataCollection(DateTime fromDate, DateTime toDate, List<BusynessReportModel> busynessReports);
    }
}
