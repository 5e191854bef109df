using System.Diagnostics;
using Microsoft.Practices.Composite.Logging;
using Telbebex.Framework.Core.Interfaces.Services;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// Writes the program's log to the trace listeners.
    /// </summary>
    public class LoggerService : ILoggerService
    {
        public void Log(string message, Category category, Priority priority)
        {
            Trace.WriteLine($"{priority}: {message}", category.ToString());
        }
    }
}
