namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// Premises (a spa room) on which spa operations take place.
    /// </summary>
    public interface IPremises : IOperationItem
    {
        string Number { get; set; }

        string Name { get; set; }

        int Capacity { get; set; }

        string Description { get; set; }

        ILocation Location { get; set; }

        bool IsDeleted { get; set; }
    }
}
