using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// A group of commands a page offers to the shell's commands menu.
    /// </summary>
    public class ShellCommandsMenuGroupBase
    {
        private readonly ObservableCollection<ShellCommandsMenuItem> items = new ObservableCollection<ShellCommandsMenuItem>();

        /// <summary>
        /// Gets or sets the group header.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Gets the commands of the group, in the order they were added.
        /// </summary>
        public ObservableCollection<ShellCommandsMenuItem> Items
        {
            get { return this.items; }
        }

        /// <summary>
        /// Adds a command to the group.
        /// </summary>
        /// <param name="header">The command text.</param>
        /// <param name="command">The command.</param>
        /// <param name="shortcutKeyText">The shortcut key text shown beside the command, if any.</param>
        public void AddItem(string header, ICommand command, string shortcutKeyText = null)
        {
            this.items.Add(new ShellCommandsMenuItem(header, command, shortcutKeyText));
        }
    }

    /// <summary>
    /// One command of a <see cref="ShellCommandsMenuGroupBase"/>.
    /// </summary>
    public class ShellCommandsMenuItem
    {
        public ShellCommandsMenuItem(string header, ICommand command, string shortcutKeyText)
        {
            this.Header = header;
            this.Command = command;
            this.ShortcutKeyText = shortcutKeyText;
        }

        public string Header { get; private set; }

        public ICommand Command { get; private set; }

        public string ShortcutKeyText { get; private set; }
    }
}
