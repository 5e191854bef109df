namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// Permission interface.
  /// </summary>
  /// <seealso cref="Telbebex.Core.Interfaces.Model.IGroupBase" />
  public interface IPermission : IGroupBase
    {
        /// <summary>
        /// Gets or sets the permission identifier.
        /// </summary>
        /// <value>
        /// The permission identifier.
        /// </value>
        int PermissionId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        new IPermission Parent
        {
            // This hides IGroupBase.Parent with a typed version. Code reaching the parent through
            // IGroupBase uses the base property, and both must return the same object.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        string Key
        {
            // The key is the string used by GetPermission, CheckIfUserHasPermission and the
            // permissions manager indexers. Renaming it breaks every lookup by key.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IPermission"/> has default value.
        /// </summary>
        /// <value>
        ///   <c>true</c> if has default value; otherwise, <c>false</c>.
        /// </value>
        bool DefaultValue
        {
            // This is the value used when no role or user entry overrides the permission.
            get;
            set;
        }

        /// <summary>
        /// Gets the group order.
        /// </summary>
        /// <value>
        /// The group order.
        /// </value>
        int GroupOrder
        {
            // Get-only order of the permission within its group, used for display order.
            get;
        }
    }
}
