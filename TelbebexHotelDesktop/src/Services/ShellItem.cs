using System.Collections.ObjectModel;
using System.Windows.Input;
using Telbebex.Core.Infrastructure;
using Telbebex.Prism.Commands;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// An item of the main menu or the toolbar; a module activates it by name with its command.
    /// </summary>
    public class ShellItem : BaseViewModel
    {
        private ICommand command;

        public ShellItem(string name, string header, params ShellItem[] items)
        {
            this.Name = name;
            this.Header = header;
            this.Items = new ObservableCollection<ShellItem>(items);
        }

        public string Name { get; }

        public string Header { get; }

        public ObservableCollection<ShellItem> Items { get; }

        /// <summary>
        /// Null until a module activates the item; the Shell shows an item without a command as disabled.
        /// </summary>
        public ICommand Command
        {
            get { return this.command; }
            set
            {
                this.command = value;
                this.OnPropertyChanged(nameof(this.Command));
            }
        }

        /// <summary>
        /// Has the item's command asked again whether it can run, as when the active user changes.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            (this.command as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }
    }
}
