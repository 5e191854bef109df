namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// Configuration model definition.
  /// </summary>
  public interface IConfigurationBase
    {
    /// <summary>
    /// Gets or sets the key.
    /// </summary>
    /// <value>
    /// The key.
    /// </value>
    string Key
        {
            get;
            set;
        }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    string Value
        {
            // Values are stored as strings, so the caller converts them to and from the real type.
            get;
            set;
        }

    /// <summary>
    /// Gets or sets the user.
    /// <see cref="IUser"/>
    /// </summary>
    /// <value>
    /// <see cref="IUser"/>
    /// </value>
    IUser User
        {
            // The user owns the setting. This lets the same Key hold a different Value for each
            // user.
            get;
            set;
        }
    }
}
