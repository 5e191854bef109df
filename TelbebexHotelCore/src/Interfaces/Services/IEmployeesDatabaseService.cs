/*
 * Employees database service that lists the active employees and looks up or checks one employee
 * by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Employees database service.
    /// </summary>
    public interface IEmployeesDatabaseService : IDataModelService
    {
        Task<IEnumerable<IEmployee>> GetAllActiveAsync();

        Task<IEmployee> GetEmployeeWithThatId(int employeeId);

        /// <summary>
        /// Gives only whether an employee has the id, where GetEmployeeWithThatId gives the
        /// employee itself.
        /// </summary>
        Task<bool> HasEmployeeWithThatId(int employeeId);
    }
}
