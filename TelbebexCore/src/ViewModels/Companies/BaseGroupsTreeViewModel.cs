using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Unity;

namespace Telbebex.Core.ViewModels.Companies
{
    /// <summary>
    /// Defines a view mode for hierarchical treeview containing base groups (<see cref="IGroupBase"/>)
    /// </summary>
    /// <typeparam name="TGroup">The type to be shown as items in the treeview</typeparam>
    public class BaseGroupsTreeViewModel<TGroup>: GroupsTreeViewModel<TGroup>
        where TGroup: class, IGroupBase
    {
        public BaseGroupsTreeViewModel(IUnityContainer container, IGroupsDatabaseService<TGroup> groupsService) :
            base(container, groupsService)
        {
        }

        /// <summary>
        /// Factory method for creating a base group view model
        /// </summary>
        /// <param name="group">Model (base group)</param>
        /// <param name="parent">The parent group (could be null if group is on first level)</param>
        protected override GroupViewModel<TGroup> CreateGroup(TGroup group, GroupViewModel<TGroup> parent)
        {
            // Every node is created unchecked, so base group trees never show check state.
            return new BaseGroupViewModel<TGroup>(Container, GroupsService, group, false, parent);
        }
    }
}
