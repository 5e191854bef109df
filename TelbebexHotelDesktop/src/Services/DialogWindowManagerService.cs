using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.UI;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// Message boxes and modal dialogs over the Shell.
    /// </summary>
    public class DialogWindowManagerService : IDialogWindowManagerService
    {
        public MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Application.Current?.MainWindow != null
                ? MessageBox.Show(Application.Current.MainWindow, messageBoxText, caption, button, icon)
                : MessageBox.Show(messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// Shows the messages; with a critical one the answer is no, with warnings only the user decides.
        /// </summary>
        public bool ShowValidationPrompt(IEnumerable<ValidationResult> validationResults)
        {
            List<ValidationResult> results = validationResults.ToList();
            string text = string.Join("\n", results.Select(r => r.Message));
            if (results.Any(r => r.ErrorLevel == ErrorLevel.Critical))
            {
                this.ShowMessageBox(text, Translator.GetString("strError"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return this.ShowMessageBox(text, Translator.GetString("strWarning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Shows the page in a modal window that closes when the page asks to.
        /// </summary>
        public bool ShowDialog(IPageViewModel page)
        {
            var window = new Window
            {
                Title = page.DisplayName,
                Content = page.View ?? page,
                DataContext = page,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow
            };
            page.RequestClose += (sender, e) => window.Close();
            window.ShowDialog();

            return page.DialogResult == true;
        }
    }
}
