/*
 * Holds the Shell's main menu as a fixed tree of named items, built in the constructor. Modules
 * attach commands by item name through ActivateItem, the indexer finds items at any depth by
 * walking the tree with Flatten, and InitMainMenuShortcuts registers a shortcut entry for each
 * leaf item. When the active user changes, every item, parents included, is told to raise
 * CanExecuteChanged, so permission checks such as the backup item's take effect without rebuilding
 * the menu.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Helpers.ShortcutKeys;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Prism.Events;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// The main menu of the Shell: its items, the commands the modules give them and their shortcuts.
    /// </summary>
    public class MainMenuManagerService : BaseViewModel, IMainMenuManagerService
    {
        private bool mainMenuEnabled = true;

        public MainMenuManagerService(IEventAggregator eventAggregator)
        {
            // Item names are the keys ActivateItem, the indexer and the shortcuts use;
            // HotelConfigurationModule, for example, attaches the backup command to
            // "mnuFileBackupDatabase".
            this.Items = new ObservableCollection<ShellItem>
            {
                new ShellItem("mnuFile", "_File",
                    new ShellItem("mnuFileNewCompany", "New company"),
                    new ShellItem("mnuFileChooseCompany", "Choose company"),
                    new ShellItem("mnuFileActiveCompany", "Active company"),
                    new ShellItem("mnuFileBackupDatabase", "Backup database")),
                new ShellItem("mnuEdit", "_Edit",
                    new ShellItem("mnuEditAdministration", "Administration",
                        new ShellItem("mnuEditAdministrationChangeActiveUser", "Change active user"))),
                new ShellItem("mnuOther", "_Other",
                    new ShellItem("mnuChannelManagerConnection", "Channel manager"),
                    new ShellItem("mnuOtherSettings", "Settings"),
                    new ShellItem("mnuShortcuts", "Shortcuts"))
            };

            // The items follow the permissions of the user who becomes active.
            eventAggregator.GetEvent<ActiveUserChangedEvent>().Subscribe(user => Flatten(this.Items).ToList().ForEach(i => i.RaiseCanExecuteChanged()));
        }

        public ObservableCollection<ShellItem> Items { get; }

        /// <summary>
        /// Null until InitMainMenuShortcuts is called.
        /// </summary>
        public IShortcutKeysService ShortcutKeysService { get; private set; }

        public bool MainMenuEnabled
        {
            get { return this.mainMenuEnabled; }
            set
            {
                this.mainMenuEnabled = value;
                this.OnPropertyChanged(nameof(this.MainMenuEnabled));
            }
        }

        /// <summary>
        /// Gets the item with the given name, at any depth.
        /// </summary>
        public ShellItem this[string itemName]
        {
            // Returns the first match in pre-order, or null when no item has the name.
            get { return Flatten(this.Items).FirstOrDefault(i => i.Name == itemName); }
        }

        /// <summary>
        /// An unknown name is ignored, and a second call for the same item replaces its command.
        /// </summary>
        public void ActivateItem(string itemName, ICommand command)
        {
            ShellItem item = this[itemName];
            if (item != null)
            {
                item.Command = command;
            }
        }

        /// <summary>
        /// Every command item of the menu gets a shortcut entry, with no key until the user sets one.
        /// </summary>
        public void InitMainMenuShortcuts(IShortcutKeysService shortcutKeysService)
        {
            this.ShortcutKeysService = shortcutKeysService;
            // Only leaves count: items with children, such as mnuFile or mnuEditAdministration,
            // get no entry, while mnuEditAdministrationChangeActiveUser does.
            foreach (ShellItem item in Flatten(this.Items).Where(i => i.Items.Count == 0))
            {
                shortcutKeysService.AddShortcut(item.Name, new ShortcutData(item.Header, Key.None, ModifierKeys.None, ShortcutType.Predefined, false));
            }
        }

        /// <summary>
        /// Lazy pre-order walk in which each item comes before its children, so the tree yields
        /// mnuFile, mnuFileNewCompany, and so on, then mnuEdit, mnuEditAdministration,
        /// mnuEditAdministrationChangeActiveUser, then mnuOther.
        /// </summary>
        private static IEnumerable<ShellItem> Flatten(IEnumerable<ShellItem> items)
        {
            return items.SelectMany(i => new[] { i }.Concat(Flatten(i.Items)));
        }
    }
}
