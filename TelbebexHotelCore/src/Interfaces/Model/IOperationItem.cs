namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// Something an operation is booked on, such as a room.
    /// </summary>
    public interface IOperationItem
    {
        int OperationItemId { get; set; }

        IServiceAndItem ServiceAndItem { get; set; }
    }
}
