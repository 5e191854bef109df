namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An operation that only blocks its item for a period, without guests.
    /// </summary>
    public interface IBlockingOperation : IOperation
    {
    }
}
