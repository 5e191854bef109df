using System.Windows.Input;
using Telbebex.Framework.Core.Common;

namespace Telbebex.Framework.Core.Interfaces.Helpers
{
    /// <summary>
    /// A shortcut: its display name and key combination.
    /// </summary>
    public interface IShortcutData
    {
        string Name { get; set; }

        Key Key { get; set; }

        ModifierKeys ModifierKeys { get; set; }

        bool IsReadOnly { get; }

        ShortcutType ShortcutType { get; }
    }
}
