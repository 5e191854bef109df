namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An advance payment on an operation.
    /// </summary>
    public interface IPrepayment
    {
    }
}
