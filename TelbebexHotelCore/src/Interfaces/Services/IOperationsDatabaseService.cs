using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Operations (reservations and stays) database service.
    /// </summary>
    public interface IOperationsDatabaseService : IDataModelService
    {
        Task<IOperation> GetOperationByNumber(string number);

        /// <summary>
        /// Gets the operations that take place on the date, the departure day counting until the
        /// checkout time.
        /// </summary>
        Task<IEnumerable<IOperation>> GetAllOperationsAsync(DateTime date, TimeSpan checkoutTime, CancellationToken cancellationToken);

        /// <summary>
        /// Loads the operation with its reservation data into this service's context.
        /// </summary>
        Task<IOperation> GetReservationAsync(IOperation operation);

        /// <summary>
        /// Gets the copy of the operation held by this service's context.
        /// </summary>
        Task<IOperation> GetContextOperationAsync(IOperation operation);

        /// <summary>
        /// Gets the copy of the operation held by this service's context, with its accounts,
        /// charges and payments.
        /// </summary>
        Task<IOperation> GetContextOperationIncludingDocumentsAsync(IOperation operation, bool asNoTracking = false);

        Task<IOperationState> GetOperationStateAsync(OperationStateType operationState);

        /// <summary>
        /// Gets the copy of the customer held by this service's context.
        /// </summary>
        ICustomer GetAttachedCustomerToContext(ICustomer customer);

        /// <summary>
        /// Saves the changes of this service's context.
        /// </summary>
        Task SaveChangesResularAsync();
    }
}
