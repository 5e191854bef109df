using System.Windows.Controls;

namespace Telbebex.Framework.Core.Controls
{
    /// <summary>
    /// An expander for filter panels.
    /// </summary>
    public class AnimatedExpanderControl : Expander
    {
    }
}
