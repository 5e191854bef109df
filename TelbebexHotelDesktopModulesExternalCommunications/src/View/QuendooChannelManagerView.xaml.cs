using System.Windows.Controls;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.View
{
    /// <summary>
    /// Interaction logic for QuendooChannelManagerView.xaml
    /// </summary>
    public partial class QuendooChannelManagerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuendooChannelManagerView"/> class.
        /// </summary>
        public QuendooChannelManagerView()
        {
            // Loads the XAML layout; the named controls are usable only after this call.
            InitializeComponent();
        }
    }
}
