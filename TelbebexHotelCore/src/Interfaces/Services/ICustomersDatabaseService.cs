using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Customers database service.
    /// </summary>
    public interface ICustomersDatabaseService : IDataModelService
    {
        /// <summary>
        /// Gets the customer with the full name, or null.
        /// </summary>
        Task<ICustomer> GetCustomerByName(string name);

        /// <summary>
        /// Gets the copy of the customer held by this service's context.
        /// </summary>
        Task<ICustomer> GetContextCustomerAsync(ICustomer customer);

        void AddItem(ICustomer customer);

        string GetNextCustomerNumber();

        /// <summary>
        /// Gets the customer of the MainObjectId, or null.
        /// </summary>
        ICustomer GetCustomerByMainObjectId(int mainObjectId);

        /// <summary>
        /// Gets the customer with the full name who is an adult or a child of the age, or null.
        /// </summary>
        Task<ICustomer> GetCustomerByNameAndAge(string name, bool isAdult, int? age = null);
    }
}
