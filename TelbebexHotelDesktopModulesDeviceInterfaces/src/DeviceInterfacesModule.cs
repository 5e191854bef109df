/*
 * Unity-based module that, when initialized, registers the two door-lock services of this module
 * in the shared container so that other code can resolve them by interface. The container arrives
 * through the constructor and is kept; the status bar and page manager services are accepted but
 * not kept.
 */
using System.Diagnostics.CodeAnalysis;
using Telbebex.Framework.Core.ViewModels;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.Services;
using Unity;
using Microsoft.Practices.Composite.Modularity;

namespace Telbebex.Hotel.Desktop.Modules.DeviceInterfaces
{
    /// <summary>
    /// Class for initialize devices module
    /// </summary>
    public class DeviceInterfacesModule : IModule
    {
        /// <summary>
        /// The IoCContainer
        /// </summary>
        private readonly IUnityContainer container; 

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "statusBarService", Justification = "NA")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "pageManagerService", Justification = "NA")]
        public DeviceInterfacesModule(IUnityContainer container, IStatusBarManagerService statusBarService, 
            IPageManagerService pageManagerService)
        {
            this.container = container;
        }

        /// <summary>
        /// Method for initialize module
        /// </summary>
        public void Initialize()
        {
            RegisterServices();
        }

        /// <summary>
        /// Method for registration of module services
        /// </summary>
        private void RegisterServices()
        {
            // Registered without a lifetime manager, so Unity creates a new instance on each
            // resolve.
            this.container.RegisterType<IDoorLockDeviceInterfaceService, DoorLockDeviceInterfaceService>();
            this.container.RegisterType<IDeviceInterfaceServices, DeviceInterfaceServices>();
        }
    }
}
