using System.Collections.Generic;
using System.Windows;
using Telbebex.Core.Validation;
using Telbebex.Framework.Core.Interfaces.UI;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Shows message boxes and dialog windows.
    /// </summary>
    public interface IDialogWindowManagerService
    {
        MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);

        /// <summary>
        /// Shows validation messages and asks whether to go on.
        /// </summary>
        /// <returns>True if the user chose to go on.</returns>
        bool ShowValidationPrompt(IEnumerable<ValidationResult> validationResults);

        /// <summary>
        /// Shows a page in a modal dialog window until the page asks to close.
        /// </summary>
        /// <returns>True if the page closed with a true <see cref="IPageViewModel.DialogResult"/>.</returns>
        bool ShowDialog(IPageViewModel page);
    }
}
