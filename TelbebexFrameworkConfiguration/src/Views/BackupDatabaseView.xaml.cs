using System.Windows.Controls;

namespace Telbebex.Framework.Configuration.Views
{
    /// <summary>
    /// Interaction logic for BackupDatabaseView.xaml: the backup and restore of the active database.
    /// </summary>
    public partial class BackupDatabaseView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackupDatabaseView"/> class.
        /// </summary>
        public BackupDatabaseView()
        {
            InitializeComponent();
        }
    }
}
