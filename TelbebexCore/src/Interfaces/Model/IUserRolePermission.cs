/*
 * One permission setting, holding a Value for a permission and referencing both a user role and a
 * user; IPermissionsManager returns it through GetPermissionValue's out parameter and adds or
 * deletes such entries.
 */
namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// UserRolePermission entity class
  /// </summary>
  /// <codegen path="UserRolePermission.ttinclude" ignorewarnings="8655,8670"/>
  public interface IUserRolePermission
  {
  int UserRolePermissionId
    {
      get;
      set;
    }
  
  
    IUserRole UserRole
    {
      set;
      get;
    }
  
  
    IUser User
    {
      set;
      get;
    }
  
  
    IPermission Permission
    {
      set;
      get;
    }
  
  
    bool Value
    {
      get;
      set;
    }
  }
}
