using System;

namespace Telbebex.Framework.Core.Interfaces.Helpers
{
    /// <summary>
    /// A view model that asks its view to move the focus.
    /// </summary>
    public interface IFocusController
    {
        event EventHandler<MoveFocusEventArgs> MoveFocus;
    }
}
