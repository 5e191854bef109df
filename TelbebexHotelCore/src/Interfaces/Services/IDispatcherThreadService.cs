using System;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Runs work on the user interface thread.
    /// </summary>
    public interface IDispatcherThreadService
    {
        Task InvokeAsync(Action action);
    }
}
