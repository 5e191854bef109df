using System;
using System.Threading.Tasks;
using System.Windows;
using Telbebex.Hotel.Core.Interfaces.Services;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// Runs actions on the Shell's UI thread; without an application they run on the caller's thread.
    /// </summary>
    public class DispatcherThreadService : IDispatcherThreadService
    {
        public Task InvokeAsync(Action action)
        {
            Application application = Application.Current;
            if (application == null)
            {
                action();
                return Task.CompletedTask;
            }

            return application.Dispatcher.InvokeAsync(action).Task;
        }
    }
}
