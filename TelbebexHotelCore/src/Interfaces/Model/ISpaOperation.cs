using System;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A spa operation: a customer's booking of premises, and maybe an employee, for a time of a day.
    /// </summary>
    public interface ISpaOperation
    {
        int SpaOperationId { get; set; }

        DateTime Date { get; set; }

        TimeSpan StartTime { get; set; }

        TimeSpan EndTime { get; set; }

        decimal Amount { get; set; }

        string Description { get; set; }

        IPremises Premises { get; set; }

        IEmployee Employee { get; set; }

        ICustomer Customer { get; set; }

        IOperationState State { get; set; }

        /// <summary>
        /// Gets or sets the stay the spa operation is attached to, or null.
        /// </summary>
        IOperation Operation { get; set; }
    }
}
