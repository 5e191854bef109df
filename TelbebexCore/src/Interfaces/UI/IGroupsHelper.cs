namespace Telbebex.Core.Interfaces.UI
{
    using Model;
    using ViewModels;

    /// <summary>
    /// Interface for helpers for modules with groups.
    /// </summary>
    public interface IGroupsHelper<TGroup> : IViewModelHelper
        where TGroup : class, IGroupBase
    {
        /// <summary>
        /// Gets the groups view model.
        /// </summary>
        /// <value>
        /// The groups view model.
        /// </value>
        GroupsTreeViewModel<TGroup> GroupsTreeManager { get; }
    }
}
