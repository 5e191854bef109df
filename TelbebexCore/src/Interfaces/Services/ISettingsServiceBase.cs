namespace Telbebex.Core.Interfaces.Services
{
  /// <summary>
  /// Settings Service.
  /// </summary>
  public interface ISettingsServiceBase
    {
      /// <summary>
      /// Saves the local setting.
      /// </summary>
      /// <param name="key">The key.</param>
      /// <param name="value">The value.</param>
      void SaveLocalSetting(string key, object value);

      /// <summary>
      /// Gets the local setting.
      /// </summary>
      /// <param name="key">The key.</param>
      /// <returns>
      ///   The local setting value.
      /// </returns>
      object GetLocalSetting(string key);
    }
}
