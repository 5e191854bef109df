/*
 * Permission node in a tree of permissions, exposed through both the permission interface and the
 * generic group interface. Child permissions live in Permissions. On first read, Subgroups wraps
 * them in an observable list whose change handler sets or clears each child's Parent. All
 * permissions report as read-only, non-draggable and not directly inheritable. Each permission is
 * linked to role assignments through UserRolePermissions.
 */
namespace Telbebex.Core.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract(IsReference = true)]
    public class Permission : IModel.IPermission
    {
        /// <summary>
        /// Null until Subgroups is first read.
        /// </summary>
        private ObservableCollection<IModel.IGroupBase> subGroups;

        public Permission()
        {
            this.Permissions = new HashSet<Permission>();
            this.UserRolePermissions = new HashSet<UserRolePermission>();
        }

        /// <summary>
        /// These three flags are constants for every permission, unlike the group types, whose
        /// flags depend on Parent or id.
        /// </summary>
        public bool IsDirectlyInheritable
        {
            get
            {
                return false;
            }
        }

        public bool IsDraggable
        {
            get
            {
                return false;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        IModel.IGroupBase IModel.IGroupBase.Parent
        {
            get { return this.Parent; }
            // Both Parent interface setters write the same Parent property; a value that is not a
            // Permission becomes null.
            set { this.Parent = value as Permission; }
        }

        /// <summary>
        /// Gets collection of subgroups.
        /// </summary>
        public ICollection<IModel.IGroupBase> Subgroups
        {
            get
            {
                if (this.subGroups == null)
                {
                    // Unlike company groups, no children are filtered out here. The list is a
                    // one-time copy of Permissions, so later edits to either collection are not
                    // mirrored in the other.
                    this.subGroups = new ObservableCollection<IModel.IGroupBase>(
                        this.Permissions);
                    // Subscribing after the copy means the initial children keep the Parent they
                    // were loaded with.
                    this.subGroups.CollectionChanged += this.SubGroups_CollectionChanged;
                }

                return this.subGroups;
            }
        }
        /// <summary>
        /// Exposes PermissionId as the id used by the generic group tree.
        /// </summary>
        public int GroupBaseId
        {
            get { return this.PermissionId; }
        }

        [DataMember]
        public int PermissionId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int? ParentId { get; set; }
        [DataMember]
        public int Level { get; set; }
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public bool DefaultValue { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public int GroupOrder { get; set; }

        [DataMember]
        public virtual ICollection<Permission> Permissions { get; set; }
        [DataMember]
        public virtual ICollection<UserRolePermission> UserRolePermissions { get; set; }
        [DataMember]
        public Permission Parent { get; set; }

        IModel.IPermission IModel.IPermission.Parent
        {
            get { return this.Parent; }
            set { this.Parent = value as Permission; }
        }

        /// <summary>
        /// Handles CollectionChanged event of the <see cref="Subgroups"/>.
        /// </summary>
        private void SubGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding to Subgroups makes this permission the child's Parent, and removing clears
            // it. Replace, Move and Reset leave parents as they are.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    (item as IModel.IGroupBase).Parent = this;
                }
            }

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
