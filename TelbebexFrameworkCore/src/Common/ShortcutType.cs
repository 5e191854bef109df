namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// The origin of a shortcut.
    /// </summary>
    public enum ShortcutType
    {
        /// <summary>A shortcut of the program itself.</summary>
        Predefined,

        /// <summary>A shortcut added by a module.</summary>
        Plugins
    }
}
