using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Operations (reservations and stays) domain service.
    /// </summary>
    public interface IOperationsServices
    {
        /// <summary>
        /// Books the room from fromDate to toDate for one customer.
        /// </summary>
        Task<IOperation> MakeReservation(IRoom room, ICustomer customer, DateTime fromDate, DateTime toDate, OperationStateType operationState, decimal amount);

        /// <summary>
        /// Books the room from fromDate to toDate for the customers, the first of them the titular.
        /// </summary>
        Task<IOperation> MakeReservation(IRoom room, IEnumerable<ICustomer> customers, DateTime fromDate, DateTime toDate, OperationStateType operationState, decimal amount);

        /// <summary>
        /// Gives the pass code of the operation, made from its number.
        /// </summary>
        string GetPassCodeFromOperationNumber(IOperation operation, bool isNumeric);

        /// <summary>
        /// Makes a reservation of the room (its MainObjectId) for a titular of the name.
        /// </summary>
        /// <param name="childrenAges">The ages of the children.</param>
        Task MakeReservation(int operationItemId, DateTime fromDate, DateTime toDate, int adultsCount, int childCount, string customerName, decimal price, int pricelistId, int packageId, string additionalInfo, string reference, List<int> childrenAges);

        /// <summary>
        /// Makes the reservation the data tells of, or saves it over the operation it names.
        /// </summary>
        /// <returns>Whether the reservation was saved.</returns>
        Task<bool> MakeReservation(IMobileReservationDTO mobileReservation);
    }
}
