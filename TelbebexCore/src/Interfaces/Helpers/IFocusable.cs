namespace Telbebex.Core.Interfaces.Helpers
{
  /// <summary>
  /// Element that can be focused.
  /// </summary>
  public interface IFocusable
  {
    /// <summary>
    /// Called when the element gets focus.
    /// </summary>
    void Focus();
  }
}
