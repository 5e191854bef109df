using System.Windows;
using System.Windows.Controls;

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
        }
    }
}
