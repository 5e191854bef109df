using System.Windows;
using System.Windows.Controls;

namespace Telbebex.Framework.Configuration.Views
{
    /// <summary>
    /// Interaction logic for DatabaseSelectionView.xaml
    /// </summary>
    public partial class DatabaseSelectionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseSelectionView"/> class.
        /// </summary>
        public DatabaseSelectionView()
        {
            // The XAML must be loaded before the named controls tbDatabaseName, lvDatabase and
            // btnSave can be used.
            InitializeComponent();
        }
    }
}
