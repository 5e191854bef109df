namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// The shell's main window.
    /// </summary>
    public interface IMainWindowService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the window's key bindings are enabled.
        /// </summary>
        bool InputBindingsEnabled { get; set; }

        /// <summary>
        /// Shows or hides the busy mouse cursor.
        /// </summary>
        void OnMouseBusy(bool isBusy);

        /// <summary>
        /// Shows or hides the busy indicator over the window.
        /// </summary>
        /// <param name="isBusy">Whether the window is busy.</param>
        /// <param name="message">The message shown while busy.</param>
        /// <param name="canCancel">Whether the user may cancel the work.</param>
        void SetBusyStatus(bool isBusy, string message, bool canCancel);
    }
}
