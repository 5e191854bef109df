/*
 * Names the keys under which local settings are read and written, for example the server shown
 * with the active company through GetLocalConfiguration.
 */
namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// The keys of the local configuration settings that the framework reads and writes.
    /// </summary>
    public class ConfigurationKeyBase
    {
        /// <summary>
        /// The constant's text is the key itself; changing it changes which stored setting is read,
        /// and settings saved under the old text are no longer found.
        /// </summary>
        public const string Server = "Server";

        public const string UserName = "UserName";

        public const string Password = "Password";

        public const string Catalog = "Catalog";

        public const string IsCheckForUpdate = "IsCheckForUpdate";

        public const string CloseOnUpdate = "CloseOnUpdate";

        public const string WarehouseIsActive = "WarehouseIsActive";

        public const string ApplicationSkin = "ApplicationSkin";

        public const string ApplicationCulture = "ApplicationCulture";

        public const string SchedulerAutomaticUpdateIsActive = "SchedulerAutomaticUpdateIsActive";

        public const string SchedulerAutomaticUpdateTimeInterval = "SchedulerAutomaticUpdateTimeInterval";
    }
}
