using System.Windows.Controls;

namespace Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.Views
{
    /// <summary>
    /// Interaction logic for DoorLockDeviceInterfaceView.xaml: the dialog that writes, reads and
    /// cancels door-lock cards, bound to a DoorLockDeviceInterfaceViewModel.
    /// </summary>
    public partial class DoorLockDeviceInterfaceView : UserControl
    {
        public DoorLockDeviceInterfaceView()
        {
            InitializeComponent();
        }
    }
}
