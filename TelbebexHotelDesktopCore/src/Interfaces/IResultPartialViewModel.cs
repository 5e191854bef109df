namespace Telbebex.Hotel.Desktop.Core.Interfaces
{
    /// <summary>
    /// A partial view model hosted by another page, which hands it a result when one is ready.
    /// </summary>
    public interface IResultPartialViewModel<T>
    {
        /// <summary>
        /// Raised when a result is ready.
        /// </summary>
        event ReadyResultEventHandler<T> OnResultReady;
    }
}
