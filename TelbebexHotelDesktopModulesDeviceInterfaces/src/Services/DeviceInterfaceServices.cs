/*
 * Shows the door lock card dialog. It builds the view and its view model around a given door-lock
 * interface, sets the translated title, and hands the view model to the dialog window service
 * resolved from the container.
 */
using System.Diagnostics.CodeAnalysis;
using Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.Views;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.ViewModels;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.Services
{
    public class DeviceInterfaceServices : IDeviceInterfaceServices
    {
        private IUnityContainer container;

        /// <summary>
        /// The container is passed on to each view model and used to resolve the dialog service.
        /// </summary>
        public DeviceInterfaceServices(IUnityContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Method for shows the register door lock card view
        /// </summary>
        /// <param name="doorLockDeviceInterface">The door lock device interface.</param>
        public void ShowRegisterDoorLockCardView(IDoorLockDeviceInterface doorLockDeviceInterface)
        {
            DoorLockDeviceInterfaceView view = new DoorLockDeviceInterfaceView();
            // The view model is disposed on leaving this block, whatever the dialog returns, so it
            // should not be kept after the dialog closes.
            using (DoorLockDeviceInterfaceViewModel viewModel = new DoorLockDeviceInterfaceViewModel(this.container, doorLockDeviceInterface))
            {
                view.DataContext = viewModel;

                // The title comes from the translation resource key.
                viewModel.DisplayName = Translator.GetString("strDoorLockCardConfiguration");
                viewModel.View = view;

                IDialogWindowManagerService manager = container.Resolve<IDialogWindowManagerService>();
                // Both results end the method, and the view model is disposed either way.
                if (!manager.ShowDialog(viewModel))
                {
                    return;
                }
            }
        }
    }
}
