namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Shows the device dialogs.
    /// </summary>
    public interface IDeviceInterfaceServices
    {
        /// <summary>
        /// Shows the dialog that writes, reads and cancels door-lock cards.
        /// </summary>
        void ShowRegisterDoorLockCardView(IDoorLockDeviceInterface doorLockDeviceInterface);
    }
}
