using System.Windows.Input;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Manages the shell's main menu.
    /// </summary>
    public interface IMainMenuManagerService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the main menu is enabled.
        /// </summary>
        bool MainMenuEnabled { get; set; }

        /// <summary>
        /// Shows the menu item of the given name and binds it to the command.
        /// </summary>
        void ActivateItem(string itemName, ICommand command);

        /// <summary>
        /// Adds the main menu items' shortcuts to the shortcut service.
        /// </summary>
        void InitMainMenuShortcuts(IShortcutKeysService shortcutKeysService);
    }
}
