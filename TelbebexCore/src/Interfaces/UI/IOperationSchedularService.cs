namespace Telbebex.Core.Interfaces.UI
{
    /// <summary>
    /// Interface for OperationSchedularService.
    /// </summary>
    public interface IOperationSchedularService
    {
        /// <summary>
        /// Shows the operation schedular.
        /// </summary>
        void ShowOperationSchedular();
    }
}
