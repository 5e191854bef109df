using System.Windows.Controls;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.View.Partial
{
    /// <summary>
    /// Interaction logic for IdentityDocumentsCarouselPartial.xaml
    /// </summary>
    public partial class IdentityDocumentsCarouselPartial : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentityDocumentsCarouselPartial"/> class.
        /// </summary>
        public IdentityDocumentsCarouselPartial()
        {
            // Loads the XAML markup for this partial; it must run before any child element is
            // used.
            InitializeComponent();
        }
    }
}
