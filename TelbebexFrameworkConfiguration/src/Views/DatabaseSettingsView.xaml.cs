using System.Windows;
using System.Windows.Controls;
using Telbebex.Framework.Configuration.ViewModels;

namespace Telbebex.Framework.Configuration.Views
{
    /// <summary>
    /// Interaction logic for DatabaseSettingsView.xaml
    /// </summary>
    public partial class DatabaseSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseSettingsView"/> class.
        /// </summary>
        public DatabaseSettingsView()
        {
            // The XAML must be loaded before the named fields such as cbCompanyName and tbPassword
            // are non-null.
            InitializeComponent();
            this.DataContextChanged += (sender, e) => this.tbPassword.Password = (e.NewValue as DatabaseSettingsViewModel)?.Password ?? string.Empty;
        }

        /// <summary>
        /// A PasswordBox binds nothing: the password goes to the page when the box is left, so the
        /// connection is checked once and not at each key.
        /// </summary>
        private void OnPasswordLostFocus(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is DatabaseSettingsViewModel viewModel)
            {
                viewModel.Password = this.tbPassword.Password;
            }
        }
    }
}
