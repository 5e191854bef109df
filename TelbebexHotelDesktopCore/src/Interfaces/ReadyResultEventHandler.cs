namespace Telbebex.Hotel.Desktop.Core.Interfaces
{
    /// <summary>
    /// Handles the result a partial view model has made ready.
    /// </summary>
    public delegate void ReadyResultEventHandler<T>(T result);
}
