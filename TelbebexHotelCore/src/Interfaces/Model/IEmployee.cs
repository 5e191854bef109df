namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An employee who carries out spa operations.
    /// </summary>
    public interface IEmployee
    {
        int EmployeeId { get; set; }

        string Number { get; set; }

        string Name { get; set; }

        string Description { get; set; }
    }
}
