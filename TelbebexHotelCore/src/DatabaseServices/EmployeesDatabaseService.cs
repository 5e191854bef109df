using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The employees who serve the spa operations.
    /// </summary>
    public class EmployeesDatabaseService : DatabaseServiceBase, IEmployeesDatabaseService
    {
        public EmployeesDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the employees; an employee has no state of its own, so all are active.
        /// </summary>
        public async Task<IEnumerable<IEmployee>> GetAllActiveAsync()
        {
            return await this.Context.Set<Employee>().ToListAsync();
        }

        /// <summary>
        /// Gets the employee of the id, or null.
        /// </summary>
        public async Task<IEmployee> GetEmployeeWithThatId(int employeeId)
        {
            return await this.Context.Set<Employee>().FirstOrDefaultAsync(e => e.EmployeeId == employeeId);
        }

        public Task<bool> HasEmployeeWithThatId(int employeeId)
        {
            return this.Context.Set<Employee>().AnyAsync(e => e.EmployeeId == employeeId);
        }
    }
}
