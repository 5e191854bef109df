using Telbebex.Framework.Core.Common;

namespace Telbebex.Hotel.Desktop.Core.Common.Constants
{
    /// <summary>
    /// The keys of the hotel program's settings, beside the framework's own.
    /// </summary>
    public class ConfigurationKey : ConfigurationKeyBase
    {
        /// <summary>
        /// Local setting: whether the FIAS TCP ports are listened on.
        /// </summary>
        public const string PortsConfigurationIsActive = "PortsConfigurationIsActive";

        /// <summary>
        /// Local setting: the FIAS TCP ports to listen on.
        /// </summary>
        public const string PortsConfiguration = "PortsConfiguration";

        /// <summary>
        /// Database setting: the checkout time of day, as "HH:mm".
        /// </summary>
        public const string CheckoutTime = "CheckoutTime";

        /// <summary>
        /// Local setting: whether key requests are sent to the door-lock system.
        /// </summary>
        public const string DoorLockConfigurationIsActive = "DoorLockConfigurationIsActive";
    }
}
