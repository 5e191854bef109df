/*
 * Wraps GroupViewModel nodes in a second tree with its own expansion and selection state. It shows
 * only children not marked deleted, in the order CustomCheckableGroupComparer gives. Other values,
 * including Name, pass through to the wrapped node, so renaming here goes through GroupViewModel's
 * Name setter with its saving and event.
 */
using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;

namespace Telbebex.Core.ViewModels
{
    public class GroupWrapperViewModel<TGroup> : BaseViewModel, ITreeViewItem where TGroup : class, IGroupBase
    {
        private readonly GroupViewModel<TGroup> group;
        private bool isExpanded;
        private bool isSelected;

        private System.Collections.ObjectModel.ObservableCollection<GroupWrapperViewModel<TGroup>> subgroups;

        public GroupWrapperViewModel(GroupViewModel<TGroup> group, GroupWrapperViewModel<TGroup> parent)
        {
            this.group = group;
            Parent = parent;
        }

        #region Properties

        public GroupViewModel<TGroup> Group => group;

        public bool IsDirectlyInheritable => group.IsDirectlyInheritable;

        public bool IsDraggable => group.IsDraggable;

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value)
                {
                    return;
                }

                isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public bool IsReadOnly => group.IsReadOnly;

        public bool IsRoot => group.IsRoot;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public string Name
        {
            get => group.Name;
            set => group.Name = value;
        }

        ITreeViewItem ITreeViewItem.Parent
        {
            get => Parent;
            set => Parent = value as GroupWrapperViewModel<TGroup>;
        }

        IList<ITreeViewItem> ITreeViewItem.Subgroups => Subgroups.Cast<ITreeViewItem>().ToList();
        
        /// <summary>
        /// Set by the constructor. Children built in Subgroups get this wrapper as their parent.
        /// </summary>
        public GroupWrapperViewModel<TGroup> Parent { get; set; }

        public IList<GroupWrapperViewModel<TGroup>> Subgroups
        {
            get
            {
                // Built once on first read from the wrapped node's current children: deleted ones
                // are filtered out, and the rest are sorted and wrapped. Later changes to the
                // wrapped tree are not picked up by an existing wrapper.
                if (subgroups == null)
                {
                    CustomCheckableGroupComparer<TGroup> comparer = new CustomCheckableGroupComparer<TGroup>();
                    subgroups = new System.Collections.ObjectModel.ObservableCollection<GroupWrapperViewModel<TGroup>>(group.Subgroups.Where(gr => !gr.IsDeleted).OrderBy(gr => gr, comparer)
                        .Select(gr => CreateGroupWrapperViewModel(gr)));
                }

                return subgroups;
            }
        }

        /// <summary>
        /// Independent of Group.IsDeleted; nothing here reads or sets it.
        /// </summary>
        public bool IsDeleted { get; set; }

        public int Index => Group.Index;

        #endregion

        #region Methods

        /// <summary>
        /// Overridable, so derived wrappers can build children of their own type.
        /// </summary>
        protected virtual GroupWrapperViewModel<TGroup> CreateGroupWrapperViewModel(GroupViewModel<TGroup> child)
        {
            return new GroupWrapperViewModel<TGroup>(child, this);
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
