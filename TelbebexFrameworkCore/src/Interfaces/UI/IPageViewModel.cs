using System;
using System.Windows.Input;

namespace Telbebex.Framework.Core.Interfaces.UI
{
    /// <summary>
    /// A page the shell shows, as a tab or as a dialog.
    /// </summary>
    public interface IPageViewModel
    {
        string DisplayName { get; set; }

        object View { get; set; }

        ICommand CloseCommand { get; }

        /// <summary>
        /// Gets or sets the result of the page when it is shown as a dialog.
        /// </summary>
        bool? DialogResult { get; set; }

        /// <summary>
        /// Raised when the page asks the shell to close it.
        /// </summary>
        event EventHandler RequestClose;
    }
}
