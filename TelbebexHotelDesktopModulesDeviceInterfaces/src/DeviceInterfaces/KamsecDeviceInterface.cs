/*
 * Wraps a native door-lock card library. Each public method first selects the lock type in the
 * library with TP_Configuration, using LockType, then runs one card operation and copies its text
 * outputs back into properties. Room number, check-in and check-out times and flags must be set on
 * the object before MakeGuestCard; the card serial number, master card serial number and CardInfo
 * are filled in afterwards for the caller to read. Native calls report success as 1, and most
 * methods return that code, or 0 when configuration fails and the operation is skipped. Any
 * exception is logged and rethrown.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.DeviceInterfaces
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Telbebex.Hotel.Core.Interfaces.Services;
    using Telbebex.Hotel.Core.ViewModels.Helpers;

    public partial class KamsecDeviceInterface : IDoorLockDeviceInterface
    {
        /// <summary>
        /// Passed unchanged as the first argument of LS_ReadSystemPas and LS_SystemInitialization
        /// in InitializeAuthorizationCard.
        /// </summary>
        private const string FactoryCode = "1011899778569788";

        #region C# wrappers for functions from LockSDK.dll
        /// <summary>
        /// The library is loaded from this relative path on the first call to any of these imports;
        /// if it cannot be found, that call throws DllNotFoundException, which the public methods
        /// log and rethrow. A StringBuilder argument is marshaled as a writable character buffer
        /// that the native code fills in, so its capacity bounds the text it can return.
        /// </summary>
        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        public static extern int TP_Configuration(int iLockType);

        /// <summary>
        /// cardSnr receives the new card's serial number; the two times arrive as text formatted by
        /// MakeGuestCard.
        /// </summary>
        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        public static extern int TP_MakeGuestCard(StringBuilder cardSnr, string roomNo, string checkinTime, string checkoutTime, int iFlags);

        /// <summary>
        /// cardSnr receives the serial number of the cancelled card.
        /// </summary>
        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "В библиотеката е реализирано с указател")]
        public static extern int TP_CancelCard(StringBuilder cardSnr);

        /// <summary>
        /// All four buffers are outputs, and ReadCard joins them into CardInfo.
        /// </summary>
        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "В библиотеката е реализирано с указател")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#", Justification = "В библиотеката е реализирано с указател")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#", Justification = "В библиотеката е реализирано с указател")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "3#", Justification = "В библиотеката е реализирано с указател")]
        public static extern int TP_ReadGuestCard(StringBuilder cardSnr, StringBuilder roomNo, StringBuilder checkinTime, StringBuilder checkoutTime);

        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "В библиотеката е реализирано с указател")]
        public static extern int LS_SystemInitialization(string fctCode, string sn);

        /// <summary>
        /// Both buffers are outputs; LostCard passes 0 for iReplaceNo.
        /// </summary>
        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "В библиотеката е реализирано с указател")]
        public static extern int LS_MakeLostCard(StringBuilder cardSnr, StringBuilder lostRom, int iReplaceNo);

        /// <summary>
        /// sn and cardCode are outputs, and InitializeAuthorizationCard keeps only sn.
        /// </summary>
        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "В библиотеката е реализирано с указател")]
        public static extern int LS_ReadSystemPas(string fctCode, StringBuilder sn, StringBuilder cardCode);

        /// <summary>
        /// InitializeAuthorizationCard opens and closes the same port number around the system
        /// calls.
        /// </summary>
        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "В библиотеката е реализирано с указател")]
        public static extern int LS_OpenPort(int port);

        [DllImport("CustomLibraries\\LockSDK.dll")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "NA")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "В библиотеката е реализирано с указател")]
        public static extern int LS_ClosePort(int port);

        #endregion

        /// <summary>
        /// Holds the chosen lock type; it is null until it is set or until the LockType getter
        /// falls back to the default.
        /// </summary>
        private DoorSdkLockTypeHelper lockType;
        private IList<DoorSdkLockTypeHelper> lockTypes;
        /// <summary>
        /// Set by CancelCard after every attempt, but by MakeGuestCard only on success.
        /// </summary>
        private string cardSerialNumber;
        /// <summary>
        /// Filled by InitializeAuthorizationCard only when the system password read returns 1.
        /// </summary>
        private string masterCardSerialNumber;
        private string roomNumber;
        private DateTime checkinTime;
        private DateTime checkoutTime;
        private int flags;

        #region Properties
        /// <summary>
        /// Multi-line text from the last ReadCard or LostCard, with the values separated by line
        /// breaks.
        /// </summary>
        public string CardInfo { get; set; }

        /// <summary>
        /// Gets or sets the card serial number.
        /// </summary>
        /// <value>
        /// The card serial number.
        /// </value>
        public string CardSerialNumber
        {
            get { return this.cardSerialNumber; }
            set { this.cardSerialNumber = value; }
        }

        /// <summary>
        /// Gets or sets the master card serial number.
        /// </summary>
        /// <value>
        /// The master card serial number.
        /// </value>
        public string MasterCardSerialNumber
        {
            get { return this.masterCardSerialNumber; }
            set { this.masterCardSerialNumber = value; }
        }

        /// <summary>
        /// Gets or sets the room number.
        /// </summary>
        /// <value>
        /// The room number.
        /// </value>
        public string RoomNumber
        {
            get { return this.roomNumber; }
            set { this.roomNumber = value; }
        }

        public DateTime CheckinTime
        {
            get { return this.checkinTime; }
            set { this.checkinTime = value; }
        }

        /// <summary>
        /// Gets or sets the type of the door lock default.
        /// </summary>
        /// <value>
        /// The type of the door lock default.
        /// </value>
        public DoorSdkLockTypeHelper LockType
        {
            get
            {
                // The fallback is cached, so later reads keep returning it even if LockTypes
                // changes; if no default exists, the field stays null and the lookup is retried on
                // the next read.
                if (this.lockType == null)
                    this.lockType = this.DefaultLockType;

                return this.lockType;
            }

            set
            {
                this.lockType = value;
            }
        }

        public DoorSdkLockTypeHelper DefaultLockType
        {
            get
            {
                // Picks the first lock type whose Value is 1, or null when none has it; a null
                // here makes each public method throw NullReferenceException at LockType.Value,
                // which is logged and rethrown.
                return LockTypes.Where(l => l.Value == 1).FirstOrDefault();
            }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Method for canceling the card
        /// </summary>
        /// <returns>Succesfull or not success</returns>
        public int CancelCard()
        {
            // Stays 0 when TP_Configuration does not return 1, because the cancel call is then
            // skipped.
            int result = 0;

            try
            {
                // 100-character output buffer for the serial number the library reports.
                StringBuilder cardNumber = new StringBuilder(100);
                if (KamsecDeviceInterface.TP_Configuration(this.LockType.Value) == 1)
                    result = KamsecDeviceInterface.TP_CancelCard(cardNumber);
                // Copied whether or not the cancel succeeded; when the cancel call was skipped the
                // buffer is still empty, so the serial number becomes empty.
                this.CardSerialNumber = cardNumber.ToString();
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Method for configuring the card
        /// </summary>
        /// <returns>Succesfull or not success</returns>
        public int ConfigureCard()
        {
            int result = 0;

            try
            {
                // Returns the raw configuration code, 1 on success, without performing any card
                // operation.
                result = KamsecDeviceInterface.TP_Configuration(this.LockType.Value);
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Method for make guest card 
        /// </summary>
        /// <returns>Succesfull or not success</returns>
        public int MakeGuestCard()
        {
            int result = 0;

            try
            {
                StringBuilder cardNumber = new StringBuilder();

                // Times are formatted on a 24-hour clock with the invariant culture, so a
                // check-out at 2:30 PM is sent with the time part 14:30:00 whatever the user's
                // locale.
                if (KamsecDeviceInterface.TP_Configuration(this.LockType.Value) == 1)
                    result = KamsecDeviceInterface.TP_MakeGuestCard(cardNumber, this.RoomNumber, this.CheckinTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), this.CheckoutTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), this.Flags);

                // Unlike CancelCard, the serial number is replaced only on success, so a failed
                // write leaves the previous value.
                if (result == 1)
                    this.cardSerialNumber = cardNumber.ToString();
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Method for read guest card
        /// </summary>
        /// <returns>Succesfull or not success</returns>
        public int ReadCard()
        {
            int result = 0;

            try
            {
                // Each output gets a 100-character buffer.
                StringBuilder readCheckinTimeBuilder = new StringBuilder(100);
                StringBuilder readCheckoutTimeBuilder = new StringBuilder(100);
                StringBuilder cardNumberBuilder = new StringBuilder(100);
                StringBuilder roomNumberBuilder = new StringBuilder(100);

                if (KamsecDeviceInterface.TP_Configuration(this.LockType.Value) == 1)
                    result = KamsecDeviceInterface.TP_ReadGuestCard(cardNumberBuilder, roomNumberBuilder, readCheckinTimeBuilder, readCheckoutTimeBuilder);

                // Built even when the read fails or is skipped, in which case the parts are empty.
                // Serial A, room 101 and times T1 and T2 yield "A \n 101 \n T1 \n T2", with a
                // space on both sides of each line break.
                this.CardInfo = string.Format(
                    "{0} \n {1} \n {2} \n {3}",
                    cardNumberBuilder,
                    roomNumberBuilder,
                    readCheckinTimeBuilder,
                    readCheckoutTimeBuilder);
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Method for lock lost card
        /// </summary>
        /// <returns>Succesfull or not success</returns>
        public int LostCard()
        {
            // Stays 0 when configuration fails, because the lost-card call is then skipped.
            int result = 0;

            try
            {
                StringBuilder outReadSN = new StringBuilder(100);
                StringBuilder lostRom = new StringBuilder(100);

                if (KamsecDeviceInterface.TP_Configuration(this.LockType.Value) == 1)
                    result = KamsecDeviceInterface.LS_MakeLostCard(outReadSN, lostRom, 0);

                // The third part is the literal 0 that was passed as iReplaceNo, not a value
                // returned by the library.
                this.CardInfo = string.Format("{0} \n {1} \n {2}", outReadSN, lostRom, 0);
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Method for receiving card
        /// </summary>
        /// <returns>Succesfull or not success</returns>
        public int InitializeAuthorizationCard()
        {
            int result = 0;

            try
            {
                StringBuilder sn = new StringBuilder();
                StringBuilder cardCode = new StringBuilder();

                // Unlike the other methods, the code of the first step that does not return 1 is
                // passed back to the caller as it is.
                result = KamsecDeviceInterface.TP_Configuration(this.LockType.Value);
                if (result != 1)
                    return result;

                // Port number 5 is used for the open and for both closing calls, so all three must
                // change together.
                result = KamsecDeviceInterface.LS_OpenPort(5);
                if (result != 1)
                    return result;

                // A failed read leaves masterCardSerialNumber unchanged, and sn stays empty for
                // the initialization call that follows.
                if (KamsecDeviceInterface.LS_ReadSystemPas(FactoryCode, sn, cardCode) == 1)
                    this.masterCardSerialNumber = sn.ToString();

                // On failure the port is closed before returning; the close result is ignored and
                // the initialization code is returned.
                result = KamsecDeviceInterface.LS_SystemInitialization(FactoryCode, sn.ToString());
                if (result != 1)
                {
                    KamsecDeviceInterface.LS_ClosePort(5);
                    return result;
                }

                // On this path the returned code is the close result, which is 1 when every step
                // succeeded.
                result = KamsecDeviceInterface.LS_ClosePort(5);
                if (result != 1)
                    return result;
            }
            catch (Exception exception)
            {
                this.LogException(exception);
                throw;
            }

            return result;
        }

        #endregion
    }
}
