using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Operation model for representing the Operation information for the mobile scheduler
    /// </summary>
    public class OperationSchedulerModel
    {
        /// <summary>
        /// Gets or sets the model for accomodated reservations
        /// </summary>
        public ReservationsAccomodatedModel ReservationsAccomodatedModel { get; set; }

        /// <summary>
        /// Gets or sets the model for departurest departed
        /// </summary>
        public DeparturesDeparturedModel DeparturesDeparturedModel { get; set; }

        /// <summary>
        /// Gets or sets the list of payment categories with their respective amounts
        /// </summary>
        public List<PaymentsData> Payments { get; set; }
    }

    /// <summary>
    /// Model for representing the reservations info for the mobile scheduler
    /// </summary>
    public class ReservationsAccomodatedModel
    {
        /// <summary>
        /// Gets or sets the reservations count for today  
        /// </summary>
        public int ReservationsCountToday { get; set; }

        /// <summary>
        /// Gets or sets the accomodated reservations count for today
        /// </summary>
        public int AccomodatedCountToday { get; set; }

    }

    /// <summary>
    /// Model for representing the Departures and Departured data for the mobile scheduler
    /// </summary>
    public class DeparturesDeparturedModel
    {
        /// <summary>
        /// Gets or sets the departures count for today
        /// </summary>
        public int DeparturesCount { get; set; }

        /// <summary>
        /// Gets or sets the departured count for today
        /// </summary>
        public int DeparturedCount { get; set; }
    }
}
