namespace Telbebex.Core.Interfaces.Services
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.ViewModels;

  /// <summary>
  /// Group tree manager.
  /// </summary>
  /// <typeparam name="TGroup">The type of the group.</typeparam>
  public interface IGroupsTreeManager<TGroup>
    where TGroup : class, IGroupBase
    {
    /// <summary>
    /// Finds the group view model.
    /// </summary>
    /// <param name="group">The group.</param>
    /// <returns>The matching group view model if such exists.</returns>
    GroupViewModel<TGroup> FindGroupViewModel(TGroup group);
  }
}
