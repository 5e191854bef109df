/*
 * Holds the Shell window's bindable state, whether its key bindings are on plus the busy
 * indicator's flag, message and cancel option, raising a property change for each so bound views
 * refresh; the wait cursor is set apart from that state.
 */
using System.Windows.Input;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// The state of the Shell window: its key bindings and its busy indicator.
    /// </summary>
    public class MainWindowService : BaseViewModel, IMainWindowService
    {
        private bool inputBindingsEnabled = true;
        private bool isBusy;
        private string busyMessage;
        private bool canCancel;

        public bool InputBindingsEnabled
        {
            get { return this.inputBindingsEnabled; }
            set
            {
                this.inputBindingsEnabled = value;
                this.OnPropertyChanged(nameof(this.InputBindingsEnabled));
            }
        }

        /// <summary>
        /// Read-only; it changes only through SetBusyStatus.
        /// </summary>
        public bool IsBusy => this.isBusy;

        public string BusyMessage => this.busyMessage;

        public bool CanCancel => this.canCancel;

        public void OnMouseBusy(bool isBusy)
        {
            // Sets the application-wide cursor override, where null restores normal cursors;
            // IsBusy is left unchanged.
            Mouse.OverrideCursor = isBusy ? Cursors.Wait : null;
        }

        /// <summary>
        /// All three fields are set before any notification, so a handler for IsBusy already reads
        /// the new message and cancel flag.
        /// </summary>
        public void SetBusyStatus(bool isBusy, string message, bool canCancel)
        {
            this.isBusy = isBusy;
            this.busyMessage = message;
            this.canCancel = canCancel;
            this.OnPropertyChanged(nameof(this.IsBusy));
            this.OnPropertyChanged(nameof(this.BusyMessage));
            this.OnPropertyChanged(nameof(this.CanCancel));
        }
    }
}
