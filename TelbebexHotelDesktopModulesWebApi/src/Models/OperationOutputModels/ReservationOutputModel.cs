using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels
{
    /// <summary>
    /// Data transfer object for sending reservations to the user via a response model
    /// </summary>
    public class ReservationOutputModel
    {
        /// <summary>
        /// Gets or sets the identifier of a desktop operation item
        /// </summary>
        public int OperationItemId { get; set; }

        /// <summary>
        /// Gets or sets the check-in date and time
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets the check-out date and time
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets the number of adult guests
        /// </summary>
        public int AdultsCount { get; set; }

        /// <summary>
        /// Gets or sets the firstname and lastname of the main visitor
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Gets or sets the price 
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Gets or sets the identifier of a desktop pricelist
        /// </summary>
        public int PricelistId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of a desktop package
        /// </summary>
        public int PackageId { get; set; }

        /// <summary>
        /// Gets or sets any additional information
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Gets or sets the operation reference
        /// </summary>
        public string Reference { get; set; }

        /// <summary>
        /// Gets or sets the list of children guests
        /// </summary>
        public List<ChildModel> Children { get; set; }
    }
}
