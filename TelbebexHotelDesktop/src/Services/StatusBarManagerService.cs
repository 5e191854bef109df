using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// The status bar of the Shell: a message and whether the program is busy.
    /// </summary>
    public class StatusBarManagerService : BaseViewModel, IStatusBarManagerService
    {
        private bool statusBarEnabled = true;
        private string message;
        private bool isBusy;

        public bool StatusBarEnabled
        {
            get { return this.statusBarEnabled; }
            set
            {
                this.statusBarEnabled = value;
                this.OnPropertyChanged(nameof(this.StatusBarEnabled));
            }
        }

        public string Message => this.message;

        public bool IsBusy => this.isBusy;

        public void DisplayMessage(string message, bool isBusy)
        {
            this.message = message;
            this.isBusy = isBusy;
            this.OnPropertyChanged(nameof(this.Message));
            this.OnPropertyChanged(nameof(this.IsBusy));
        }
    }
}
