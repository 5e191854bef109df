namespace Telbebex.Core.Interfaces.Services
{
  using System.Collections.Generic;

  /// <summary>
  /// Reports invoker service.
  /// </summary>
  public interface IReportsInvokerService
    {
        /// <summary>
        /// Shows the grid report.
        /// </summary>
        /// <param name="procedureName">Name of the procedure.</param>
        /// <param name="parameters">The parameters.</param>
        void ShowGridReport(string procedureName, Dictionary<string, object> parameters);
    }
}
