/*
 * User role node in a role tree, exposed through both the role interface and the generic group
 * interface. Child roles are kept in UserRoles. Subgroups wraps them in an observable list created
 * once by InitSubGroups, and that list's change handler sets or clears each child's Parent. The
 * role also carries its users and permission links. Only root roles report as directly
 * inheritable.
 */
namespace Telbebex.Core.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract(IsReference = true)]
    public class UserRole : IModel.IUserRole
    {
        /// <summary>
        /// Null until InitSubGroups runs on the first read of Subgroups.
        /// </summary>
        private ObservableCollection<IModel.IGroupBase> subGroups;

        public UserRole()
        {
            this.Users = new HashSet<User>();
            this.UserRoles = new HashSet<UserRole>();
            this.UserRolePermissions = new HashSet<UserRolePermission>();
        }

        public bool IsAdministratorUserRole
        {
            get
            {
                // Only the role with id 2 counts as the administrator role.
                return this.UserRoleId == 2;
            }
        }

        IEnumerable<IModel.IUserRolePermission> IModel.IUserRole.UserRolePermissions
        {
            get { return this.UserRolePermissions; }
        }

        /// <summary>
        /// Gets if <see cref="IModel.IGroupBase"/> instance could be
        /// a subgroup of it self.
        /// </summary>
        public bool IsDirectlyInheritable
        {
            get
            {
                // True only for roots; a role that has a Parent returns false.
                return this.Parent == null;
            }
        }

        /// <summary>
        /// Gets if items could be droped to this <see cref="IModel.IGroupBase"/> instance.
        /// </summary>
        public bool IsDraggable
        {
            get
            {
                // Roles never accept drops, whatever their place in the tree.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets reference to &lt;see cref="IModel.IGroupBase"/> type
        /// for parent group.
        /// </summary>
        IModel.IGroupBase IModel.IGroupBase.Parent
        {
            get { return this.Parent; }
            // A value that is not a UserRole is stored as null.
            set { this.Parent = value as UserRole; }
        }

        /// <summary>
        /// Gets collection of subgroups.
        /// </summary>
        public ICollection<IModel.IGroupBase> Subgroups
        {
            get
            {
                this.InitSubGroups();
                return this.subGroups;
            }
        }
        public int GroupBaseId
        {
            get { return this.UserRoleId; }
        }

        [DataMember]
        public int UserRoleId { get; set; }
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
        /// <summary>
        /// Unlike groups and permissions, read-only is stored data here, not derived from Parent.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }

        [DataMember]
        public virtual ICollection<User> Users { get; set; }
        [DataMember]
        public virtual ICollection<UserRole> UserRoles { get; set; }
        [DataMember]
        public virtual ICollection<UserRolePermission> UserRolePermissions { get; set; }
        [DataMember]
        public UserRole Parent { get; set; }

        ICollection<IModel.IUser> IModel.IUserRole.Users
        {
            get
            {
                // Each read returns a new collection copied from Users. Adding to it or removing
                // from it leaves Users unchanged, so membership changes have to go to Users
                // itself.
                return new ObservableCollection<IModel.IUser>(this.Users);
            }
        }

        private void InitSubGroups()
        {
            if (this.subGroups == null)
            {
                // The list copies UserRoles once. Later changes to UserRoles do not appear, and
                // edits made through Subgroups do not reach UserRoles.
                this.subGroups = new ObservableCollection<IModel.IGroupBase>(
                    this.UserRoles);
                // Subscribing after the copy means the initial children keep the Parent they were
                // loaded with.
                this.subGroups.CollectionChanged += this.SubGroups_CollectionChanged;
            }
        }

        /// <summary>
        /// Handles CollectionChanged event of the <see cref="Subgroups"/>.
        /// </summary>
        private void SubGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added roles get this role as Parent, which turns their IsDirectlyInheritable false.
            // Removed roles get a null Parent and become roots again. Replace, Move and Reset
            // change no parent.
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
