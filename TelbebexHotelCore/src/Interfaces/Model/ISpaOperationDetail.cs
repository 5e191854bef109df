namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A service of a spa operation.
    /// </summary>
    public interface ISpaOperationDetail
    {
        ISpaOperation SpaOperation { get; set; }

        IOperationItem OperationItem { get; set; }
    }
}
