using System.Windows.Controls;

namespace Telbebex.Framework.Core.Controls
{
    /// <summary>
    /// A text box for filter text.
    /// </summary>
    public class FilterTextBox : TextBox
    {
    }
}
