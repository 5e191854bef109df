using System;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// A door-lock card encoder. The card methods return 1 on success.
    /// </summary>
    public interface IDoorLockDeviceInterface
    {
        string RoomNumber { get; set; }

        DateTime CheckinTime { get; set; }

        DateTime CheckoutTime { get; set; }

        /// <summary>
        /// What the last read found on the card.
        /// </summary>
        string CardInfo { get; }

        int MakeGuestCard();

        int ReadCard();

        int CancelCard();

        int LostCard();
    }
}
