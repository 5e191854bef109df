/*
 * Holds one shortcut. Its display name, key and modifiers stay editable, while its origin and
 * read-only flag are fixed when it is built.
 */
using System.Windows.Input;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Helpers;

namespace Telbebex.Framework.Core.Helpers.ShortcutKeys
{
    /// <summary>
    /// A shortcut: its display name and key combination.
    /// </summary>
    public class ShortcutData : IShortcutData
    {
        public ShortcutData(string name, Key key, ModifierKeys modifierKeys, ShortcutType shortcutType, bool isReadOnly)
        {
            this.Name = name;
            this.Key = key;
            this.ModifierKeys = modifierKeys;
            this.ShortcutType = shortcutType;
            this.IsReadOnly = isReadOnly;
        }

        public string Name { get; set; }

        public Key Key { get; set; }

        /// <summary>
        /// A flags value; KeyNames.GetModifierKeyName turns it into text such as "Ctrl + Shift".
        /// </summary>
        public ModifierKeys ModifierKeys { get; set; }

        /// <summary>
        /// Set only by the constructor; the setters of the name and keys do not check it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public ShortcutType ShortcutType { get; private set; }
    }
}
