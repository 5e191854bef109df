/*
 * Reads and changes users and user roles through the shared data context. Nothing here calls
 * SaveChanges, so additions, removals and status changes stay pending in the context. Most user
 * reads go through CurrentUsers, which hides users carrying the Delete status; GetUser and
 * GetContextUser use Find and still return deleted users. Deleting a user only sets that status,
 * looked up through IStatusDatabaseService. Permissions and child roles are also added to the
 * related in-memory lists, so the object graph matches the context before a save.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Services;
using Unity;
using User = Telbebex.Hotel.Core.Models.ExtendedUser;
using UserRole = Telbebex.Core.Models.UserRole;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Users and user roles. A deleted user stays in the database with the Delete status; the
    /// auditor is a user of a read-only role.
    /// </summary>
    public class UsersDatabaseService : DatabaseServiceBase, IUsersDatabaseServiceBase
    {
        /// <summary>
        /// The administrator made with the database.
        /// </summary>
        private const int DefaultUserId = 1;

        public UsersDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// A new role always has a parent, so it cannot take itself as a subgroup.
        /// </summary>
        public bool IsDirectlyInheritable => false;

        public bool IsReadOnly => false;

        public bool IsDraggable => false;

        /// <summary>
        /// Gets the users that are not deleted.
        /// </summary>
        private IQueryable<User> CurrentUsers
        {
            get
            {
                // This stays a query rather than a list, so users and statuses are filtered
                // together in one database query; a user is current when their StatusId is not
                // that of a Delete status.
                var deletedStatusIds = this.Context.Set<Status>()
                    .Where(s => s.Identifier == (int)StatusCodeId.Delete)
                    .Select(s => s.StatusId);
                return this.Context.Set<User>().Where(u => !deletedStatusIds.Contains(u.StatusId));
            }
        }

        public void AddUser(IUser user)
        {
            // The cast needs the concrete ExtendedUser model.
            this.Context.Set<User>().Add((User)user);
        }

        public void DeleteUser(IUser user)
        {
            // Goes through Find, so an already deleted user is found and marked again; a null or
            // unknown user returns with no change.
            IUser contextUser = this.GetContextUser(user);
            if (contextUser == null)
            {
                return;
            }

            // Throws when no Status row carries the Delete code.
            IStatus deleted = this.CreateService<IStatusDatabaseService>().GetContextStatusObject(StatusCodeId.Delete)
                ?? throw new InvalidOperationException("The database has no status for deleted entities.");
            // Both the navigation property and the key are set, so they agree before the context
            // is saved.
            contextUser.Status = deleted;
            contextUser.StatusId = deleted.StatusId;
        }

        public IEnumerable<IUser> GetUsers()
        {
            return this.CurrentUsers.ToList();
        }

        public IEnumerable<IUser> GetUsersWithoutAuditor()
        {
            // Any user in a role flagged IsReadOnly counts as an auditor and is left out.
            var auditorRoleIds = this.Context.Set<UserRole>().Where(r => r.IsReadOnly).Select(r => r.UserRoleId);
            return this.CurrentUsers.Where(u => !auditorRoleIds.Contains(u.UserRoleId)).ToList();
        }

        public IUser GetUserByName(string userName)
        {
            // An exact name match among current users; null when there is none.
            return this.CurrentUsers.FirstOrDefault(u => u.Name == userName);
        }

        public async Task<IUser> GetUserByToken(string token)
        {
            // A logged-out user holds an empty token, so an empty token names no one.
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }

            // Null when no current user holds the token.
            return await this.CurrentUsers.FirstOrDefaultAsync(u => u.Token == token);
        }

        public IUser GetDefaultUser()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IUser> GetAllAdministratorsExceptDefault()
        {
            // Without an administrators role the result is empty rather than null.
            IUserRole administrators = this.GetAdministratorsRole();
            if (administrators == null)
            {
                return Enumerable.Empty<IUser>();
            }

            // The id is read into a local so the query compares against a plain int; the default
            // administrator is filtered out by id.
            int administratorsId = administrators.UserRoleId;
            return this.CurrentUsers.Where(u => u.UserRoleId == administratorsId && u.UserId != DefaultUserId).ToList();
        }

        /// <summary>
        /// Null when no role is flagged as the administrators' role.
        /// </summary>
        public IUserRole GetAdministratorsRole()
        {
            // The roles are few; the entity itself tells which one is the administrators'.
            return this.Context.Set<UserRole>().ToList().FirstOrDefault(r => r.IsAdministratorUserRole);
        }

        public IEnumerable<IUser> GetUsersExceptDefault()
        {
            throw new NotSupportedException();
        }

        public Task<IEnumerable<IUser>> GetUsersExceptDefaultAsync()
        {
            throw new NotSupportedException();
        }

        public IUser GetUser(int identifier)
        {
            // Find returns an entity the context already tracks without going to the database,
            // includes deleted users, and gives null for an unknown id.
            return this.Context.Set<User>().Find(identifier);
        }

        public int GetUserIdentifier(IUser user)
        {
            throw new NotSupportedException();
        }

        public int GetUsersCount(bool isShowDeletedUsers = false)
        {
            throw new NotSupportedException();
        }

        public bool CheckForDuplicates(string userName, IUser user)
        {
            throw new NotSupportedException();
        }

        public bool UserHasOperations(IUser user)
        {
            throw new NotSupportedException();
        }

        public IUser GetContextUser(IUser user)
        {
            return user == null ? null : this.GetUser(user.UserId);
        }

        public IEnumerable<IUser> GetUsersExceptAuditor()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IUser> GetActiveAndInactiveUsersExceptAuditor()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IUser> GetAllOwners()
        {
            throw new NotSupportedException();
        }

        public bool CheckIfUserIsOwner(IUser user)
        {
            throw new NotSupportedException();
        }

        public void AddUserRolePermission(IUserRolePermission userRolePermission)
        {
            // The cast needs the concrete UserRolePermission model.
            var value = (UserRolePermission)userRolePermission;
            this.Context.Set<UserRolePermission>().Add(value);
            // The role's and the user's lists are what the permissions manager reads.
            value.UserRole?.UserRolePermissions.Add(value);
            value.User?.UserRolePermissions.Add(value);
        }

        public void DeleteUserRolePermission(IUserRolePermission userRolePermission)
        {
            var value = (UserRolePermission)userRolePermission;
            this.Context.Set<UserRolePermission>().Remove(value);
            // Removed from both lists as well, mirroring AddUserRolePermission.
            value.UserRole?.UserRolePermissions.Remove(value);
            value.User?.UserRolePermissions.Remove(value);
        }

        public IEnumerable<IUserRole> GetUserRoles()
        {
            // All roles, the root included, loaded from the database.
            return this.Context.Set<UserRole>().ToList();
        }

        public bool AreUsersEqual(IUser firstUser, IUser secondUser)
        {
            throw new NotSupportedException();
        }

        public Task SaveChangesRegularAsync()
        {
            throw new NotSupportedException();
        }

        public IUserRole CreateGroup()
        {
            // Creates an instance without adding it to the context; AddGroup does that.
            return this.Context.Set<UserRole>().Create();
        }

        public void AddGroup(IUserRole group)
        {
            var role = (UserRole)group;
            // The tree sets only the parent; the level and the parent's list follow it.
            if (role.Parent != null)
            {
                // For example, a parent at level 2 gives the new role level 3. A role with no
                // parent keeps the level it already has.
                role.Level = role.Parent.Level + 1;
                role.Parent.UserRoles.Add(role);
            }

            this.Context.Set<UserRole>().Add(role);
        }

        public void DeleteGroup(IUserRole group)
        {
            // Only the role itself is removed from the context.
            this.Context.Set<UserRole>().Remove((UserRole)group);
        }

        public IUserRole GetRootGroup()
        {
            // The root is a role with no parent; null when there is none.
            return this.Context.Set<UserRole>().FirstOrDefault(r => r.ParentId == null);
        }

        public IEnumerable<IUserRole> GetAllGroups()
        {
            return this.GetUserRoles();
        }

        public Task<IEnumerable<IUserRole>> GetAllGroupsAsync()
        {
            throw new NotSupportedException();
        }

        public bool AreEqual(IUserRole firstGroup, IUserRole secondGroup)
        {
            // Unsaved roles (id 0) are equal only to themselves.
            return ReferenceEquals(firstGroup, secondGroup)
                || (firstGroup != null && secondGroup != null && firstGroup.UserRoleId != 0 && firstGroup.UserRoleId == secondGroup.UserRoleId);
        }

        public IUserRole GetContextGroup(IUserRole group)
        {
            // A null group gives null; otherwise the result is the role with the same id, whether
            // already tracked or loaded.
            return group == null ? null : this.Context.Set<UserRole>().Find(group.UserRoleId);
        }
    }
}
