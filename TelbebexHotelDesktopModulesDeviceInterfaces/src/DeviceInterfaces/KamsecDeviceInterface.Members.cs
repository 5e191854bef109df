using System;
using System.Collections.Generic;
using System.Diagnostics;
using Telbebex.Hotel.Core.ViewModels.Helpers;

namespace Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.DeviceInterfaces
{
    /// <summary>
    /// The stay end, card flags, lock types and logging of the Kamsec encoder.
    /// </summary>
    public partial class KamsecDeviceInterface
    {
        /// <summary>
        /// The lock type LockSDK.dll is configured with; DefaultLockType takes it.
        /// </summary>
        private const int KamsecLockType = 1;

        /// <summary>
        /// Gets or sets the end of the stay written on a guest card.
        /// </summary>
        public DateTime CheckoutTime
        {
            get { return this.checkoutTime; }
            set { this.checkoutTime = value; }
        }

        /// <summary>
        /// Gets or sets the flags passed to TP_MakeGuestCard.
        /// </summary>
        public int Flags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        /// <summary>
        /// Gets the lock types the encoder can be configured with, made on first read.
        /// </summary>
        public IList<DoorSdkLockTypeHelper> LockTypes
        {
            get
            {
                if (this.lockTypes == null)
                    this.lockTypes = new List<DoorSdkLockTypeHelper> { new DoorSdkLockTypeHelper(KamsecLockType) };

                return this.lockTypes;
            }
        }

        /// <summary>
        /// Writes a failed device call to the trace; the caller rethrows the exception.
        /// </summary>
        private void LogException(Exception exception)
        {
            Trace.WriteLine(string.Format("Kamsec door lock device error: {0}", exception));
        }
    }
}
