/*
 * A user role treated as a group node, with its users and permission entries;
 * IsAdministratorUserRole is read-only, so the implementation decides which role belongs to
 * administrators.
 */
namespace Telbebex.Core.Interfaces.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// UsersRole entity class
  /// </summary>
  /// <codegen path="UserRole.ttinclude" ignorewarnings="8655,8670"/>
  public interface IUserRole : IGroupBase
  {
  int UserRoleId
    {
      get;
      set;
    }
  
    IEnumerable<IUserRolePermission> UserRolePermissions
    {
      get;
    }
  
    bool IsAdministratorUserRole
    {
      get;
    }
  
    ICollection<IUser> Users
    {
      get;
    }
  }
}
