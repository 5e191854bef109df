using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telbebex.Core.ViewModels.Companies
{
    /// <summary>
    /// Defines a base group viewmodel for selected model (<see cref="IGroupBase"/>)
    /// </summary>
    /// <typeparam name="TGroup">The model type (<see cref="IGroupBase"/>)</typeparam>
    public class BaseGroupViewModel<TGroup> : GroupViewModel<TGroup> where TGroup : class, IGroupBase
    {

        public BaseGroupViewModel(IUnityContainer container, IGroupsDatabaseService<TGroup> groupsService, TGroup group, bool isChecked, GroupViewModel<TGroup> parent = null)
            : base(container, groupsService, group, isChecked, parent)
        {
        }

        /// <summary>
        /// Returns the collection of subgroup viewmodels
        /// </summary>
        public override ICollection<GroupViewModel<TGroup>> Subgroups
        {
            get
            {
                // Deleted subgroups are filtered out, and a new collection is built on every read;
                // changes made to the returned collection are not written back to the subgroups.
                return new ObservableCollection<GroupViewModel<TGroup>>(InternalSubgroups.Where(gr => gr.IsDeleted == false));
            }
        }

        /// <summary>
        /// Factory method for creating <see cref="BaseGroupViewModel{TGroup}"/>
        /// </summary>
        /// <param name="subgroup">Child group/subgroup</param>
        /// <returns>New instance of <see cref="BaseGroupViewModel{TGroup}"/></returns>
        protected override GroupViewModel<TGroup> CreateSubgroup(TGroup subgroup)
        {
            // Children are created unchecked and take this node as their parent, so the whole tree
            // stays made of base group view models.
            return new BaseGroupViewModel<TGroup>(Container, GroupsService, subgroup, false, this);
        }

        /// <summary>
        /// Base groups do not store a checked state, so nothing is done here
        /// </summary>
        /// <param name="currGroup">Base group</param>
        /// <param name="value">True or false</param>
        protected override void SetIsChecked(TGroup currGroup, bool value)
        {
        }
    }
}
