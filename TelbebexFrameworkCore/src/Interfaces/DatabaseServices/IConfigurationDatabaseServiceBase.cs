using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Framework.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Reads and writes the settings kept in the application database, per user or (with no user)
    /// for everyone.
    /// </summary>
    public interface IConfigurationDatabaseServiceBase
    {
        string GetSetting(string key, IUser user = null);

        void SetSetting(string key, string value, IUser user = null);

        void DeleteSetting(string key, IUser user);
    }
}
