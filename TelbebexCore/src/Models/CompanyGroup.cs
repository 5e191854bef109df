/*
 * Company group node in a tree that also presents itself through the generic group interface.
 * Children are stored in CompanyGroups. On first read, Subgroups builds an observable list of the
 * non-deleted children. Its change handler then keeps each child's Parent in step with adds and
 * removes made through that list. IsDraggable and IsReadOnly are derived from Parent and GroupId,
 * so moving a group in the tree changes how it reports.
 */
namespace Telbebex.Core.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract(IsReference = true)]
    public class CompanyGroup : IModel.ICompanyGroup, IModel.IGroupBase
    {
        /// <summary>
        /// Null until Subgroups is first read; after that it is the editable child list.
        /// </summary>
        private ObservableCollection<IModel.IGroupBase> subGroups;

        public CompanyGroup()
        {
            this.CompanyGroups = new HashSet<CompanyGroup>();
        }

        [DataMember]
        public int GroupId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int LeftIndex { get; set; }
        [DataMember]
        public int RightIndex { get; set; }
        [DataMember]
        public int Level { get; set; }
        [DataMember]
        public int? ParentId { get; set; }
        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public virtual CompanyGroup Parent { get; set; }
        [DataMember]
        public virtual ICollection<CompanyGroup> CompanyGroups { get; set; }

        public bool IsDirectlyInheritable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only non-root groups, those with a Parent, can be dragged.
        /// </summary>
        public bool IsDraggable
        {
            get
            {
                return this.Parent != null;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Root groups and the group whose id is 2 are read-only; every other group is
                // editable.
                return this.Parent == null || this.GroupId == 2;
            }
        }

        /// <summary>
        /// Gets or sets reference to &lt;see cref="IModel.IGroupBase"/> type
        /// for parent group.
        /// </summary>
        IModel.IGroupBase IModel.IGroupBase.Parent
        {
            get { return this.Parent; }
            // Assigning a group base that is not a CompanyGroup leaves Parent null because of the
            // as cast.
            set { this.Parent = value as CompanyGroup; }
        }

        /// <summary>
        /// Gets collection of subgroups.
        /// </summary>
        public ICollection<IModel.IGroupBase> Subgroups
        {
            get
            {
                // The list is a snapshot of CompanyGroups taken once, with deleted children left
                // out. Later changes to CompanyGroups do not show up here, and adding to Subgroups
                // does not add to CompanyGroups.
                if (this.subGroups == null)
                {
                    this.subGroups = new ObservableCollection<IModel.IGroupBase>(
                        this.CompanyGroups.Where((cg) => !cg.IsDeleted));
                    // Subscribing after the list is filled means the initial children raise no
                    // Add, so their Parent stays as loaded.
                    this.subGroups.CollectionChanged += this.SubGroups_CollectionChanged;
                }

                return this.subGroups;
            }
        }

        public int GroupBaseId
        {
            get { return this.GroupId; }
        }

        /// <summary>
        /// Handles CollectionChanged event of the <see cref="Subgroups"/>.
        /// </summary>
        private void SubGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Items added to Subgroups get this group as Parent, which also changes IsDraggable
            // and IsReadOnly on the child.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    (item as IModel.IGroupBase).Parent = this;
                }
            }

            // Removed items lose their Parent and become roots. Replace, Move and Reset fall
            // through both checks and change no parent.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    (item as IModel.IGroupBase).Parent = null;
                }
            }
        }
    }
}
