namespace Telbebex.Core.Interfaces.Services
{
  using System.Collections;
  
  /// <summary>
  /// Exception logger service.
  /// </summary>
  public interface IExceptionLoggerService
  {
    /// <summary>
    /// The Name of the file with exception logs.
    /// </summary>
    string ExceptionLogFilePath
    {
      // Get-only path. GetDefaultLogContent and ClearDefaultLogContent act on the default log
      // file.
      get;
    }
    /// <summary>
    /// Logs the exception.
    /// </summary>
    /// <param name="message">The message.</param>
    void LogException(string message);

    /// <summary>
    /// Gets the default log content.
    /// </summary>
    /// <returns>Log content from default file path.</returns>
    IEnumerable GetDefaultLogContent();

    /// <summary>
    /// Clears the default log content.
    /// </summary>
    void ClearDefaultLogContent();
  }
}
