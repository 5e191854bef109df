namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A group of operations booked together.
    /// </summary>
    public interface IOperationGroup
    {
    }
}
