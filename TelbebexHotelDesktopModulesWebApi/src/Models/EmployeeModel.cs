namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents an employee model and their respective data.
    /// </summary>
    public class EmployeeModel
    {
        /// <summary>
        /// Gets or sets the id of an employee entry in the Database.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the number of the employee.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the name of the employee.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the employee.
        /// </summary>
        public string Description { get; set; }
    }
}
