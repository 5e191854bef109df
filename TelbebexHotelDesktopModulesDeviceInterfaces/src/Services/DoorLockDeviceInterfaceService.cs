/*
 * Factory that hands out a new KamsecDeviceInterface on each call, typed as the general door-lock
 * interface, so each caller gets its own card state.
 */
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.DeviceInterfaces;

namespace Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.Services
{
    public class DoorLockDeviceInterfaceService : IDoorLockDeviceInterfaceService
    {
        public IDoorLockDeviceInterface CreateDeviceInterfaceFactory()
        {
            return new KamsecDeviceInterface();
        }
    }
}
