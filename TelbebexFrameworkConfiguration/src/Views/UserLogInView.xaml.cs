using System.Windows;
using System.Windows.Controls;
using Telbebex.Framework.Configuration.ViewModels;

namespace Telbebex.Framework.Configuration.Views
{
    /// <summary>
    /// Interaction logic for UserLogInView.xaml: the log-in form of a <see cref="UserLogInViewModel"/>.
    /// </summary>
    public partial class UserLogInView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserLogInView"/> class.
        /// </summary>
        public UserLogInView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox binds nothing, so the typed password is handed to the form here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is UserLogInViewModel viewModel)
            {
                viewModel.UsersData.Password = this.pbPassword.Password;
            }
        }
    }
}
