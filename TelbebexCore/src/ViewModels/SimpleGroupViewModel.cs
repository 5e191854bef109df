/*
 * Pairs a GroupViewModel with the container and an IsDeleted flag of its own, with no other logic.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Unity;

namespace Telbebex.Core.ViewModels
{
    public class SimpleGroupViewModel<TGroup> : BaseViewModel where TGroup : class, IGroupBase
    {
        private GroupViewModel<TGroup> group;

        public SimpleGroupViewModel(IUnityContainer container, GroupViewModel<TGroup> group)
        {
            Container = container;
            this.group = group;
        }
             
        public GroupViewModel<TGroup> Group => group;

        /// <summary>
        /// Independent of Group.IsDeleted; nothing in this class sets it.
        /// </summary>
        public bool IsDeleted { get; set; }
    }
}
