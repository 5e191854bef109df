namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The reservation data of an operation.
    /// </summary>
    public interface IReservation
    {
        string PersonName { get; set; }
    }
}
