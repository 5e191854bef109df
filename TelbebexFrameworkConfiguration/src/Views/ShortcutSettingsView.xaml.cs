using System.Windows;
using System.Windows.Controls;

namespace Telbebex.Framework.Configuration.Views
{
    /// <summary>
    /// Interaction logic for ShortcutSettingsView.xaml
    /// </summary>
    public partial class ShortcutSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutSettingsView"/> class.
        /// </summary>
        public ShortcutSettingsView()
        {
            InitializeComponent();
        }
    }
}
