namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Creates the door-lock card encoder the program works with.
    /// </summary>
    public interface IDoorLockDeviceInterfaceService
    {
        IDoorLockDeviceInterface CreateDeviceInterfaceFactory();
    }
}
