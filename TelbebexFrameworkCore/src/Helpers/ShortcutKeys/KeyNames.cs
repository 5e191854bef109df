using System.Collections.Generic;
using System.Windows.Input;

namespace Telbebex.Framework.Core.Helpers.ShortcutKeys
{
    /// <summary>
    /// Gives the names of keys and modifier keys as they are shown to the user.
    /// </summary>
    public class KeyNames
    {
        private static readonly KeyNames instance = new KeyNames();

        private KeyNames()
        {
        }

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static KeyNames Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the name of a key, for example "5" for D5 and "PageDown" for Next.
        /// </summary>
        public string GetKeyName(Key key)
        {
            if (key >= Key.D0 && key <= Key.D9)
            {
                return ((int)(key - Key.D0)).ToString();
            }

            if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                return "Num " + (int)(key - Key.NumPad0);
            }

            switch (key)
            {
                case Key.Prior:
                    return "PageUp";
                case Key.Next:
                    return "PageDown";
                case Key.Return:
                    return "Enter";
                case Key.Escape:
                    return "Esc";
                case Key.Back:
                    return "Backspace";
                default:
                    return key.ToString();
            }
        }

        /// <summary>
        /// Gets the name of modifier keys, for example "Ctrl + Shift".
        /// </summary>
        public string GetModifierKeyName(ModifierKeys modifierKeys)
        {
            List<string> names = new List<string>();

            if ((modifierKeys & ModifierKeys.Control) == ModifierKeys.Control)
            {
                names.Add("Ctrl");
            }

            if ((modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt)
            {
                names.Add("Alt");
            }

            if ((modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                names.Add("Shift");
            }

            if ((modifierKeys & ModifierKeys.Windows) == ModifierKeys.Windows)
            {
                names.Add("Win");
            }

            return string.Join(" + ", names);
        }
    }
}
