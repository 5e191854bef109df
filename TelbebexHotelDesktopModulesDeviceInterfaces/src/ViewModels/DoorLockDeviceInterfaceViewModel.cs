/*
 * View model for the door lock card dialog. It edits a from and a to date-time as separate date
 * and time parts, and exposes commands that call the wrapped door-lock interface to write, read,
 * cancel and mark lost cards. The date-times start from the interface's check-in and check-out
 * times, or from now minus two hours and now plus one day when no interface is given. Writing a
 * card first copies those date-times back onto the interface. Each successful write, cancel or
 * lost-card call is followed by a read that refreshes CardInfo.
 */
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.ViewModels;
using Telbebex.Hotel.Core.Interfaces.Services;
using Unity;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.ViewModels
{
    public class DoorLockDeviceInterfaceViewModel : BasePageViewModel
    {
        private System.DateTime dtFromDate;
        private System.DateTime dtToDate;
        private string cardInfo;
        private DelegateCommand<object> configureCardCommand;
        private DelegateCommand<object> readCardCommand;
        private DelegateCommand<object> cancelCardCommand;
        private DelegateCommand<object> lostCardCommand;

        /// <summary>
        /// With no interface, the can-execute checks of all four commands return false, so only the
        /// default dates matter.
        /// </summary>
        public DoorLockDeviceInterfaceViewModel(IUnityContainer container, IDoorLockDeviceInterface doorLockDeviceInterface)
        {
            this.Container = container;
            this.DoorLockDeviceInterface = doorLockDeviceInterface;

            if (this.DoorLockDeviceInterface == null)
            {
                this.dtFromDate = System.DateTime.Now.AddHours(-2);
                this.dtToDate = System.DateTime.Now.AddDays(1);
            }
            else
            {
                this.dtFromDate = this.DoorLockDeviceInterface.CheckinTime;
                this.dtToDate = this.DoorLockDeviceInterface.CheckoutTime;
            }
        }

        public IDoorLockDeviceInterface DoorLockDeviceInterface { get; private set; }

        /// <summary>
        /// Method for get card info
        /// </summary>
        public string CardInfo
        {
            get
            {
                return this.cardInfo;
            }
        }

        /// <summary>
        /// Gets or sets the from date
        /// </summary>
        public System.DateTime FromDateDate
        {
            // Date part only; the time lives in the same field and is read through FromDateTime.
            get
            {
                return this.dtFromDate.Date;
            }

            set
            {
                // Keeps the current time of day: a from value of day D at 14:30 that is set to day
                // E becomes E at 14:30.
                this.dtFromDate = value.Date.Add(this.FromDateTime.TimeOfDay);
                this.OnPropertyChanged("FromDateDate");
            }
        }

        /// <summary>
        /// Gets or sets the from date
        /// </summary>
        public System.DateTime FromDateTime
        {
            get
            {
                return this.dtFromDate;
            }

            set
            {
                // Keeps the current date: day D at 14:30 set to 09:15 becomes D at 09:15, whatever
                // date the incoming value carries.
                this.dtFromDate = this.FromDateDate.Add(value.TimeOfDay);
                this.OnPropertyChanged("FromDateTime");
            }
        }


        /// <summary>
        /// Method for get to date
        /// </summary>
        public System.DateTime ToDateDate
        {
            get
            {
                return this.dtToDate.Date;
            }

            set
            {
                // Same combining rule as FromDateDate, applied to the to value.
                this.dtToDate = value.Date.Add(ToDateTime.TimeOfDay);
                this.OnPropertyChanged("ToDateDate");
            }
        }

        /// <summary>
        /// Gets or sets the to date time
        /// </summary>
        public System.DateTime ToDateTime
        {
            get
            {
                return this.dtToDate;
            }

            set
            {
                // Replaces only the time of day of the to value and keeps its date.
                this.dtToDate = ToDateDate.Add(value.TimeOfDay);
            }
        }

        public DelegateCommand<object> ConfigureCardCommand
        {
            get
            {
                // Commands are created on first access and reused; can-execute is evaluated
                // through CanConfigureCard.
                if (this.configureCardCommand == null)
                    this.configureCardCommand = new DelegateCommand<object>(o => ConfigureCard(), o => CanConfigureCard());

                return this.configureCardCommand;
            }
        }

        public DelegateCommand<object> CancelCardCommand
        {
            get
            {
                if (this.cancelCardCommand == null)
                    this.cancelCardCommand = new DelegateCommand<object>(o => CancelCard(), o => CanCancelCard());

                return this.cancelCardCommand;
            }
        }

        public DelegateCommand<object> ReadCardCommand
        {
            get
            {
                if (this.readCardCommand == null)
                    this.readCardCommand = new DelegateCommand<object>(o => ReadCard(), o => CanReadCard());

                return this.readCardCommand;
            }
        }

        public DelegateCommand<object> LostCardCommand
        {
            get
            {
                if (this.lostCardCommand == null)
                    this.lostCardCommand = new DelegateCommand<object>(o => LostCard(), o => CanReadCard());

                return this.lostCardCommand;
            }
        }

        private bool CanReadCard()
        {
            return this.DoorLockDeviceInterface != null;
        }

        private void ReadCard()
        {
            // CardInfo changes only on a successful read; otherwise the previous text stays and no
            // notification is raised.
            if (this.DoorLockDeviceInterface.ReadCard() == 1)
            {
                this.cardInfo = this.DoorLockDeviceInterface.CardInfo;
                this.OnPropertyChanged("CardInfo");
            }
        }

        private bool CanConfigureCard()
        {
            // A card can be written only when an interface exists and it already has a room
            // number.
            return 
                !(this.DoorLockDeviceInterface == null || string.IsNullOrEmpty(this.DoorLockDeviceInterface.RoomNumber));
        }

        private void ConfigureCard()
        {
            // FromDateDate plus the time of day of FromDateTime equals the stored from value, so
            // this copies that value unchanged onto the interface.
            this.DoorLockDeviceInterface.CheckinTime = this.FromDateDate.Add(this.FromDateTime.TimeOfDay);
            this.DoorLockDeviceInterface.CheckoutTime = this.ToDateDate.Add(this.ToDateTime.TimeOfDay);
            // The read that follows shows what the card now holds.
            if (this.DoorLockDeviceInterface.MakeGuestCard() == 1)
            {
                this.ReadCard();
            }
        }

        private bool CanCancelCard()
        {
            return this.DoorLockDeviceInterface != null;
        }

        private void CancelCard()
        {
            if (this.DoorLockDeviceInterface.CancelCard() == 1)
            {
                this.ReadCard();
            }
        }

        private void LostCard()
        {
            // The follow-up read overwrites the interface's CardInfo, so the lost-card text it set
            // is not shown here.
            if (this.DoorLockDeviceInterface.LostCard() == 1)
            {
                this.ReadCard();
            }
        }
    }
}
