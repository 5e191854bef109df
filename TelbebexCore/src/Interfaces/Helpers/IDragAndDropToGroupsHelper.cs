namespace Telbebex.Core.Interfaces.Helpers
{
  using System.Collections.Generic;

  /// <summary>
  /// Drag and drop to groups helper.
  /// </summary>
  public interface IDragAndDropToGroupsHelper
  {
    /// <summary>
    /// Gets a value indicating whether groups can copy to clipboard.
    /// </summary>
    /// <value>
    ///   <c>True</c> if groups can copy to clipboard; otherwise; <c>False</c>.
    /// </value>
    bool CanCopyToClipboard
    {
      // This only reports whether copying is possible. ExecuteCopy, ExecuteCut and ExecutePaste
      // are separate calls, and callers should check this value first.
      get;
    }

    /// <summary>
    /// Changes the group.
    /// </summary>
    /// <param name="group">The group.</param>
    /// <param name="isCopy">if set to <c>true</c> [is copy].</param>
    void ChangeGroup(object group, bool isCopy);

    /// <summary>
    /// Gets all groups.
    /// </summary>
    /// <returns>All groups.</returns>
    IEnumerable<object> GetAllGroups();

    /// <summary>
    /// Executes the copy.
    /// </summary>
    void ExecuteCopy();

    /// <summary>
    /// Executes the paste.
    /// </summary>
    void ExecutePaste();

    /// <summary>
    /// Executes the cut.
    /// </summary>
    void ExecuteCut();
  }
}
