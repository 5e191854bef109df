/*
 * A user account with code, name, password, external identifiers, occupation and a token, assigned
 * to one role both by reference and by UserRoleId. It is auditable and cloneable, and
 * IUsersDatabaseServiceBase looks users up by name, by identifier and by Token.
 */
namespace Telbebex.Core.Interfaces.Model
{
    using Telbebex.Core.Helpers.Behaviours;
    using Telbebex.Core.Interfaces.Common;
    using System.Collections.Generic;

    /// <summary>
    /// Users entity class.
    /// </summary>
    /// <codegen path="User.ttinclude" ignorewarnings="8655"/>
    public interface IUser : IAuditableEntity, ICloneable
    {
        int UserId
        {
            get;
            set;
        }

        string Code
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string Password
        {
            get;
            set;
        }

        string PrivateId
        {
            get;
            set;
        }

        string ExternalId
        {
            get;
            set;
        }

        IUserRole UserRole
        {
            set;
            get;
        }

        int UserRoleId
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only here; IPermissionsManager.AddPermissionValues and DeletePermissionValues take
        /// IUserRolePermission values, each of which carries both a User and a UserRole reference.
        /// </summary>
        IEnumerable<IUserRolePermission> UserRolePermissions
        {
            get;
        }

        string Occupation
        {
            get;
            set;
        }

        string Token
        {
            get;
            set;
        }
    }
}
