namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.SpaOperationsModels
{
    using System;

    /// <summary>
    /// Represents a model SPA operation.
    /// </summary>
    public class SpaOperationModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpaOperationModel"/> class.
        /// </summary>
        public SpaOperationModel()
        {
            // Nested models start non-null so the properties can be set without a null check.
            // Employee and Operation are left null and need a check before use.
            Premises = new PremisesBaseModel();
            State = new SpaOperationStateModel();
            Customer = new SpaOperationCustomerModel();
        }

        /// <summary>
        /// Gets or sets the id of the operation.
        /// </summary>
        public int SpaOperationId { get; set; }

        /// <summary>
        /// Gets or sets the date of the operation.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the from time of the spa operation.
        /// </summary>
        public TimeSpan FromTime { get; set; }

        /// <summary>
        /// Gets or sets the to time of the spa operation.
        /// </summary>
        public TimeSpan ToTime { get; set; }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the note of the operation.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the premises model.
        /// </summary>
        public PremisesBaseModel Premises { get; set; }

        /// <summary>
        /// Gets or sets the employee model.
        /// </summary>
        public EmployeeModel Employee { get; set; }

        /// <summary>
        /// Gets or sets the operation.
        /// </summary>
        public OperationSpaOperationModel Operation { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public SpaOperationStateModel State { get; set; }

        /// <summary>
        /// Gets or sets the SPA operation client.
        /// </summary>
        public SpaOperationCustomerModel Customer { get; set; }
    }
}    
