namespace Telbebex.Framework.Core.Common.ToolBar
{
    /// <summary>
    /// The names of the tool bar items the framework activates.
    /// </summary>
    public class ToolBarBase
    {
        public const string Settings = "Settings";
    }
}
