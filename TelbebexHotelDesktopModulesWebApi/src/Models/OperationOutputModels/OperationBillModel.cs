using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels
{
    /// <summary>
    /// Represents the account model of the operation
    /// </summary>
    public class OperationBillModel
    {
        /// <summary>
        /// Initializes a constructor of the <see cref="OperationBillModel"/> class.
        /// </summary>
        public OperationBillModel()
        {
            // A HashSet of a class with no equality override drops only the same instance added
            // twice. Two accounts with equal values both stay in the set.
            Accounts = new HashSet<OperationAccountModel>();
            Titular = new OperationGuestBaseModel();
        }

        /// <summary>
        /// Gets or sets the id of the operation.
        /// </summary>
        public int OperationId { get; set; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the account of the operation.
        /// </summary>
        public HashSet<OperationAccountModel> Accounts { get; set; }

        /// <summary>
        /// Gets or sets the name and the operation id of the titular of the operation.
        /// </summary>
        public OperationGuestBaseModel Titular { get; set; }
    }
}
