/*
 * Keeps two separate copies of each shortcut added through AddShortcut: a default, and a working
 * shortcut that callers edit through Shortcuts. The working copy takes the keys saved earlier in
 * the local configuration, unless it is read-only. Save compares each working shortcut with its
 * default and writes only those that differ, as JSON under one key. It also replaces the in-memory
 * saved set, which is otherwise read from the configuration only once, on the first AddShortcut.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json;
using Telbebex.Framework.Core.Helpers.ShortcutKeys;
using Telbebex.Framework.Core.Interfaces.Helpers;
using Telbebex.Framework.Core.Interfaces.Services;

namespace Telbebex.Framework.Core.Services
{
    /// <summary>
    /// Keeps the program's shortcuts with their defaults. The shortcuts whose keys differ from
    /// their defaults are saved in the local configuration and applied again when they are added.
    /// </summary>
    public class ShortcutKeysService : IShortcutKeysService
    {
        /// <summary>
        /// The local configuration key of the saved shortcuts.
        /// </summary>
        private const string ShortcutKeysConfigurationKey = "ShortcutKeys";

        private readonly IConfigurationServiceBase configurationService;

        private readonly Dictionary<string, IShortcutData> shortcuts = new Dictionary<string, IShortcutData>();

        private readonly Dictionary<string, IShortcutData> defaultShortcuts = new Dictionary<string, IShortcutData>();

        private Dictionary<string, SavedShortcut> savedShortcuts;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutKeysService"/> class.
        /// </summary>
        /// <param name="configurationService">The configuration service the shortcuts are saved through.</param>
        public ShortcutKeysService(IConfigurationServiceBase configurationService)
        {
            this.configurationService = configurationService;
        }

        public IReadOnlyDictionary<string, IShortcutData> Shortcuts
        {
            get { return this.shortcuts; }
        }

        public IShortcutData this[string key]
        {
            get { return this.shortcuts[key]; }
        }

        public void AddShortcut(string key, IShortcutData defaultShortcut)
        {
            // The default is stored as its own copy, so edits to the caller's object or to the
            // working shortcut never change what Save compares against.
            this.defaultShortcuts[key] = Copy(defaultShortcut);

            IShortcutData shortcut = Copy(defaultShortcut);
            SavedShortcut saved;
            // Read-only shortcuts keep their default keys even when a saved entry exists. Saved
            // entries for keys that are never added are simply ignored.
            if (!shortcut.IsReadOnly && this.SavedShortcuts.TryGetValue(key, out saved))
            {
                shortcut.Key = saved.Key;
                shortcut.ModifierKeys = saved.ModifierKeys;
            }

            // Adding the same key again replaces both the default and the working shortcut.
            this.shortcuts[key] = shortcut;
        }

        public IShortcutData GetDefaultShortcutData(IShortcutData shortcutData)
        {
            // Matching uses reference identity, so only the instance held in Shortcuts is found;
            // an equal-looking copy returns null.
            string key = this.shortcuts.Where(s => s.Value == shortcutData).Select(s => s.Key).FirstOrDefault();

            IShortcutData defaultShortcut;
            if (key == null || !this.defaultShortcuts.TryGetValue(key, out defaultShortcut))
            {
                return null;
            }

            // A copy is returned, so a caller resetting a shortcut cannot alter the stored
            // default.
            return Copy(defaultShortcut);
        }

        public void Save()
        {
            Dictionary<string, SavedShortcut> changed = new Dictionary<string, SavedShortcut>();
            foreach (KeyValuePair<string, IShortcutData> shortcut in this.shortcuts)
            {
                // AddShortcut fills both dictionaries with the same keys, so this lookup always
                // finds a default.
                IShortcutData defaultShortcut = this.defaultShortcuts[shortcut.Key];
                // Example: a default of Ctrl+S edited to Ctrl+Shift+S differs in ModifierKeys and
                // is saved. A shortcut edited back to its default is left out and so drops from
                // the saved set.
                if (shortcut.Value.Key != defaultShortcut.Key || shortcut.Value.ModifierKeys != defaultShortcut.ModifierKeys)
                {
                    changed[shortcut.Key] = new SavedShortcut { Key = shortcut.Value.Key, ModifierKeys = shortcut.Value.ModifierKeys };
                }
            }

            // Replacing the cache keeps later AddShortcut calls in step with what was just
            // written.
            this.savedShortcuts = changed;
            this.configurationService.SetLocalConfiguration(ShortcutKeysConfigurationKey, JsonConvert.SerializeObject(changed));
        }

        /// <summary>
        /// Gets the shortcuts saved earlier, read once from the local configuration.
        /// </summary>
        private Dictionary<string, SavedShortcut> SavedShortcuts
        {
            get
            {
                if (this.savedShortcuts == null)
                {
                    // The "as string" cast gives null for a missing or non-string value, which is
                    // then treated like an empty one.
                    string saved = this.configurationService.GetLocalConfiguration(ShortcutKeysConfigurationKey) as string;
                    this.savedShortcuts = string.IsNullOrEmpty(saved)
                        ? new Dictionary<string, SavedShortcut>()
                        : JsonConvert.DeserializeObject<Dictionary<string, SavedShortcut>>(saved);
                }

                return this.savedShortcuts;
            }
        }

        private static IShortcutData Copy(IShortcutData shortcut)
        {
            // Always produces a new ShortcutData, whatever type the source shortcut is.
            return new ShortcutData(shortcut.Name, shortcut.Key, shortcut.ModifierKeys, shortcut.ShortcutType, shortcut.IsReadOnly);
        }

        /// <summary>
        /// The keys of a saved shortcut.
        /// </summary>
        private class SavedShortcut
        {
            public Key Key { get; set; }

            public ModifierKeys ModifierKeys { get; set; }
        }
    }
}
