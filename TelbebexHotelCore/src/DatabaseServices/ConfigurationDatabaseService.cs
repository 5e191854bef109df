using System.Linq;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Models;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.DataContext;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The settings kept in the application database (the <see cref="Configuration"/> rows): a row
    /// with a user is that user's, a row with no user is everyone's. Each change is saved at once.
    /// </summary>
    public class ConfigurationDatabaseService : DatabaseServiceBase, IConfigurationDatabaseServiceBase
    {
        public ConfigurationDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the user's value of the setting, else everyone's; null when there is neither.
        /// </summary>
        public string GetSetting(string key, IUser user = null)
        {
            Configuration setting = (user != null ? this.Find(key, user.UserId) : null) ?? this.Find(key, null);
            return setting?.Value;
        }

        public void SetSetting(string key, string value, IUser user = null)
        {
            int? userId = user?.UserId;
            Configuration setting = this.Find(key, userId);
            if (setting == null)
            {
                setting = new Configuration { Key = key, UserId = userId, User = user as User };
                this.Context.Set<Configuration>().Add(setting);
            }

            setting.Value = value;
            this.Context.SaveChanges();
        }

        public void DeleteSetting(string key, IUser user)
        {
            Configuration setting = this.Find(key, user?.UserId);
            if (setting != null)
            {
                this.Context.Set<Configuration>().Remove(setting);
                this.Context.SaveChanges();
            }
        }

        private Configuration Find(string key, int? userId)
        {
            return this.Context.Set<Configuration>().FirstOrDefault(c => c.Key == key && c.UserId == userId);
        }
    }
}
