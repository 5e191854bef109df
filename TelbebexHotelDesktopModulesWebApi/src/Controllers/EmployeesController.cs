/*
 * Serves the active employees at GET api/spa/employees. The injected database service supplies the
 * records, and GetModels maps each one to an EmployeeModel. The model exposes only the id, number,
 * name and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers;

public class EmployeesController : ApiController
{
    private readonly IEmployeesDatabaseService employeesDatabaseService;
    
    public EmployeesController(IEmployeesDatabaseService employeesDatabaseService)
    {
        this.employeesDatabaseService = employeesDatabaseService;
    }

    [HttpGet]
    [Route("api/spa/employees/")]
    public async Task<IHttpActionResult> GetAllEmployees()
    {
        var employees = await employeesDatabaseService.GetAllActiveAsync();

        var employeesToReturn = GetModels(employees);
        
        return Ok(employeesToReturn);
    }
    
    /// <summary>
    /// Select is deferred, so the mapping runs when the serializer enumerates the result after Ok
    /// returns, not when this method returns.
    /// </summary>
    private IEnumerable<EmployeeModel> GetModels(IEnumerable<IEmployee> employees)
    {
        return employees.Select(e => new EmployeeModel()
        {
            Id = e.EmployeeId,
            Number = e.Number,
            Name = e.Name,
            Description = e.Description
        });
    }
}
