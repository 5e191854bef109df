using System.Collections.Generic;
using Telbebex.Framework.Core.Interfaces.Helpers;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Keeps the program's shortcuts by key, with their defaults and the user's changes.
    /// </summary>
    public interface IShortcutKeysService
    {
        /// <summary>
        /// Gets the shortcuts by key.
        /// </summary>
        IReadOnlyDictionary<string, IShortcutData> Shortcuts { get; }

        /// <summary>
        /// Gets the shortcut of the given key.
        /// </summary>
        IShortcutData this[string key] { get; }

        /// <summary>
        /// Adds a shortcut with its default keys; a change the user saved earlier is applied to it.
        /// </summary>
        void AddShortcut(string key, IShortcutData defaultShortcut);

        /// <summary>
        /// Gets a copy of the default of the given shortcut, or null if it has none.
        /// </summary>
        IShortcutData GetDefaultShortcutData(IShortcutData shortcutData);

        /// <summary>
        /// Saves the shortcuts that differ from their defaults.
        /// </summary>
        void Save();
    }
}
