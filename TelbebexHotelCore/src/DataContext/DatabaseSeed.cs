using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using UserRole = Telbebex.Core.Models.UserRole;
using User = Telbebex.Hotel.Core.Models.ExtendedUser;

namespace Telbebex.Hotel.Core.DataContext
{
    /// <summary>
    /// The rows a new application database starts with: the statuses, the roles, the administrator
    /// user and the UI_* permissions, with every permission granted to the administrators.
    /// </summary>
    /// <remarks>
    /// The code reads a status id as its identifier (StatusId == 3 is Current), the role with id 2 as
    /// the administrators and the user with id 1 as the default administrator, so those ids are fixed.
    /// The other rows take ids from 1001 on; SQL Server gives its own (identity) ids to those.
    /// </remarks>
    public static class DatabaseSeed
    {
        /// <summary>
        /// The administrator's user name; the administrator starts with no password.
        /// </summary>
        public const string AdministratorName = "Administrator";

        /// <summary>
        /// The root of the permissions tree.
        /// </summary>
        public const string RootPermissionKey = "UI";

        /// <summary>
        /// The permission keys that the program checks.
        /// </summary>
        public static readonly string[] PermissionKeys =
        {
            "UI_File_NewCompany",
            "UI_File_ChooseCompany",
            "UI_File_ActiveCompany",
            "UI_File_BackupDatabase",
            "UI_Edit_Administration_ChangeActiveUser",
            "UI_Operations_ChannelManagerConnection",
            "UI_Other_Settings",
            "UI_Other_Shortcuts"
        };

        /// <summary>
        /// Puts the rows into the context and saves them.
        /// </summary>
        /// <param name="context">The context of the new database.</param>
        public static void Fill(IDataContext context)
        {
            foreach (StatusCodeId code in new[] { StatusCodeId.Delete, StatusCodeId.Edit, StatusCodeId.Current, StatusCodeId.Denied, StatusCodeId.New })
            {
                context.Set<Status>().Add(new Status { StatusId = (int)code, Identifier = (int)code, Name = code.ToString() });
            }

            var allUsers = new UserRole { UserRoleId = 1001, Name = "Users", Level = 0, LeftIndex = 1, RightIndex = 4 };
            var administrators = new UserRole { UserRoleId = 2, Name = "Administrators", Level = 1, LeftIndex = 2, RightIndex = 3, Parent = allUsers, ParentId = allUsers.UserRoleId };
            allUsers.UserRoles.Add(administrators);
            context.Set<UserRole>().Add(allUsers);
            context.Set<UserRole>().Add(administrators);

            Status current = context.Set<Status>().Local.First(s => s.Identifier == (int)StatusCodeId.Current);
            var administrator = new User
            {
                UserId = 1,
                Name = AdministratorName,
                Password = string.Empty,
                UserRole = administrators,
                UserRoleId = administrators.UserRoleId,
                EntityStatus = current,
                StatusId = current.StatusId
            };
            administrators.Users.Add(administrator);
            context.Set<User>().Add(administrator);

            var root = new Permission { PermissionId = 1001, Key = RootPermissionKey, Name = RootPermissionKey, Level = 0, DefaultValue = true };
            context.Set<Permission>().Add(root);
            for (int i = 0; i < PermissionKeys.Length; i++)
            {
                var permission = new Permission
                {
                    PermissionId = 1002 + i,
                    Key = PermissionKeys[i],
                    Name = PermissionKeys[i],
                    Level = 1,
                    GroupOrder = i,
                    DefaultValue = true,
                    Parent = root,
                    ParentId = root.PermissionId
                };
                root.Permissions.Add(permission);
                context.Set<Permission>().Add(permission);
            }

            // The administrators hold the whole tree through its root, the role and its user alike.
            var roleValue = new UserRolePermission { UserRolePermissionId = 1001, Permission = root, PermissionId = root.PermissionId, UserRole = administrators, UserRoleId = administrators.UserRoleId, Value = true };
            var userValue = new UserRolePermission { UserRolePermissionId = 1002, Permission = root, PermissionId = root.PermissionId, User = administrator, UserId = administrator.UserId, Value = true };
            administrators.UserRolePermissions.Add(roleValue);
            administrator.UserRolePermissions.Add(userValue);
            context.Set<UserRolePermission>().Add(roleValue);
            context.Set<UserRolePermission>().Add(userValue);

            context.SaveChanges();
        }
    }
}
