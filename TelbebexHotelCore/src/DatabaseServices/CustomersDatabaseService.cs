/*
 * Reads and adds customers through the context's Customer set, which the Customers property wraps
 * for every method. Added customers stay only in the context until the base class's SaveChanges
 * runs, and GetNextCustomerNumber counts those unsaved ones too, so numbers given in one session
 * don't repeat.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Customers (guests). A customer's number is the next whole number after the largest one
    /// given, saved or not.
    /// </summary>
    public class CustomersDatabaseService : DatabaseServiceBase, ICustomersDatabaseService
    {
        public CustomersDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        private IDbSet<Customer> Customers
        {
            get { return this.Context.Set<Customer>(); }
        }

        public async Task<ICustomer> GetCustomerByName(string name)
        {
            return await this.Customers.FirstOrDefaultAsync(c => c.Name == name);
        }

        public Task<ICustomer> GetContextCustomerAsync(ICustomer customer)
        {
            var entity = (Customer)customer;
            // A null customer, or one never saved (id 0), is returned as given; any other is
            // looked up again by id, so the result is the instance this context tracks, or null if
            // no such row exists.
            return Task.FromResult<ICustomer>(entity == null || entity.CustomerId == 0 ? entity : this.Customers.Find(entity.CustomerId));
        }

        public void AddItem(ICustomer customer)
        {
            // Only tracks the customer; an ICustomer that is not a Customer fails the cast.
            this.Customers.Add((Customer)customer);
        }

        public string GetNextCustomerNumber()
        {
            // Numbers are text; the ones that are not whole numbers take no part.
            long last = this.Customers.Select(c => c.Number).ToList()
                .Concat(this.Customers.Local.Select(c => c.Number))
                .Select(n => long.TryParse(n, out long number) ? number : 0)
                .DefaultIfEmpty(0)
                .Max();
            // Example: saved "7" and "A12" plus unsaved "15" give 7, 0 and 15, so the result is
            // "16"; with no customers at all it is "1".
            return (last + 1).ToString();
        }

        public ICustomer GetCustomerByMainObjectId(int mainObjectId)
        {
            return this.Customers.FirstOrDefault(c => c.MainObjectId == mainObjectId);
        }

        /// <summary>
        /// Without an age, a customer of any age matches.
        /// </summary>
        public async Task<ICustomer> GetCustomerByNameAndAge(string name, bool isAdult, int? age = null)
        {
            bool isChild = !isAdult;
            return await this.Customers.FirstOrDefaultAsync(c => c.Name == name && c.IsChild == isChild && (age == null || c.Age == age));
        }
    }
}
