using System;

namespace Telbebex.Framework.Core.Interfaces.Helpers
{
    /// <summary>
    /// Names the bound property whose control is to receive the focus.
    /// </summary>
    public class MoveFocusEventArgs : EventArgs
    {
        public MoveFocusEventArgs(string focusedProperty)
        {
            this.FocusedProperty = focusedProperty;
        }

        public string FocusedProperty { get; private set; }
    }
}
