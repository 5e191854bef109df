using Microsoft.Practices.Composite.Logging;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Writes the program's log.
    /// </summary>
    public interface ILoggerService
    {
        void Log(string message, Category category, Priority priority);
    }
}
