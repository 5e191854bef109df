using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Prism.Events;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// The toolbar of the Shell: the items the modules activate, in the order they do it.
    /// </summary>
    public class ToolBarManagerService : BaseViewModel, IToolBarManagerService
    {
        private bool toolBarEnabled = true;

        public ToolBarManagerService(IEventAggregator eventAggregator)
        {
            // The items follow the permissions of the user who becomes active.
            eventAggregator.GetEvent<ActiveUserChangedEvent>().Subscribe(user => this.Items.ToList().ForEach(i => i.RaiseCanExecuteChanged()));
        }

        public ObservableCollection<ShellItem> Items { get; } = new ObservableCollection<ShellItem>();

        public bool ToolBarEnabled
        {
            get { return this.toolBarEnabled; }
            set
            {
                this.toolBarEnabled = value;
                this.OnPropertyChanged(nameof(this.ToolBarEnabled));
            }
        }

        public ShellItem this[string itemName]
        {
            get { return this.Items.FirstOrDefault(i => i.Name == itemName); }
        }

        public void ActivateItem(string itemName, ICommand command)
        {
            ShellItem item = this[itemName];
            if (item == null)
            {
                item = new ShellItem(itemName, itemName);
                this.Items.Add(item);
            }

            item.Command = command;
        }
    }
}
