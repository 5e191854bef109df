namespace Telbebex.Core.Interfaces.Services
{
  /// <summary>
  /// Permissions service.
  /// </summary>
  public interface IPermissionsService
  {
    /// <summary>
    /// Gets the permissions manager.
    /// </summary>
    /// <returns>
    /// The permissions manager.
    /// </returns>
    IPermissionsManager GetPermissionsManager();
  }
}
