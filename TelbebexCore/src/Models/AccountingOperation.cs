using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.Models
{
    /// <summary>
    /// <see cref="IAccountingOperation"/>
    /// </summary>
    public class AccountingOperation : IAccountingOperation
    {
        /// <summary>
        /// <see cref="IAccountingOperation.AccountingOperationId"/>
        /// </summary>
        public int AccountingOperationId { get; set; }

        /// <summary>
        /// <see cref="IAccountingOperation.Identifier"/>
        /// </summary>
        public VatTerm Identifier { get; set; }

        /// <summary>
        /// <see cref="IAccountingOperation.Description"/>
        /// </summary>
        public string Description { get; set; }
    }
}
