namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels
{
    /// <summary>
    /// Represents a model of the operation account
    /// </summary>
    public class OperationAccountModel
    {
        /// <summary>
        /// Initializes a constructor of the <see cref="OperationAccountModel"/> class.
        /// </summary>
        public OperationAccountModel()
        {
            // The titular starts empty so its Id and Name can be set straight away; it is not null
            // even when the account has no titular.
            AccountTitular = new OperationGuestBaseModel();
        }

        /// <summary>
        /// Gets or sets the account id.
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// Gets or sets the amount of the account.
        /// </summary>
        public decimal FullAmount { get; set; }

        /// <summary>
        /// Gets or sets the amount paid for the account.
        /// </summary>
        public decimal Paid { get; set; }

        /// <summary>
        /// Gets or sets the amount of the advance payment of the account.
        /// </summary>
        public decimal AdvancePayment { get; set; }

        /// <summary>
        /// Gets or sets the account type.
        /// </summary>
        public int AccountType { get; set; }

        /// <summary>
        /// Gets or sets the account titular model.
        /// </summary>
        public OperationGuestBaseModel AccountTitular { get; set; }
    }
}
