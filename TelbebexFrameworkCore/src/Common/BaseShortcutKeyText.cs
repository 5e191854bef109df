namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// The shortcut key texts shown beside the common shell commands.
    /// </summary>
    public class BaseShortcutKeyText
    {
        public const string BasePrintShortcut = "Ctrl+P";

        public const string SaveShortcut = "Ctrl+S";

        public const string CancelShortcut = "Esc";
    }
}
