namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Manages the shell's status bar.
    /// </summary>
    public interface IStatusBarManagerService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the status bar is enabled.
        /// </summary>
        bool StatusBarEnabled { get; set; }

        /// <summary>
        /// Shows a message in the status bar.
        /// </summary>
        /// <param name="message">The message; empty clears it.</param>
        /// <param name="isBusy">Whether the status bar shows that work is going on.</param>
        void DisplayMessage(string message, bool isBusy);
    }
}
