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

        /// <summary>
        /// Database setting: the hour the spa opens, as "HH:mm".
        /// </summary>
        public const string SpaConfigurationStartingHour = "SpaConfigurationStartingHour";

        /// <summary>
        /// Database setting: the hour the spa closes, as "HH:mm".
        /// </summary>
        public const string SpaConfigurationEndingHour = "SpaConfigurationEndingHour";

        /// <summary>
        /// Database setting: the length of a spa slot, as a TimeSpan ("00:30").
        /// </summary>
        public const string SpaConfigurationRange = "SpaConfigurationRange";

        /// <summary>
        /// Local setting: whether bookings are taken from Quendoo.
        /// </summary>
        public const string IsActiveQuendooCommunication = "IsActiveQuendooCommunication";

        /// <summary>
        /// Local setting: whether bookings are taken from HotelRunner.
        /// </summary>
        public const string HRConfigurationIsActive = "HRConfigurationIsActive";

        /// <summary>
        /// Local setting: whether rooms and bills are sent to the hotel TV system.
        /// </summary>
        public const string TVSystemConfigurationIsActive = "TVSystemConfigurationIsActive";

        /// <summary>
        /// Local setting: the accounts of the hotel TV system, as a JSON array.
        /// </summary>
        public const string TVSystemConfiguration = "TVSystemConfiguration";

        /// <summary>
        /// Local setting: whether the mobile app's Web API is served.
        /// </summary>
        public const string WebApiConfigurationIsActive = "WebApiConfigurationIsActive";

        /// <summary>
        /// Local setting: the base address the Web API is served at, e.g. http://127.0.0.1:9000/.
        /// </summary>
        public const string WebApiConfiguration = "WebApiConfiguration";

        /// <summary>
        /// Local setting: the token address of the ID card reading service (default: the address in OCRAuthentication).
        /// </summary>
        public const string OcrTokenUrl = "OcrTokenUrl";

        /// <summary>
        /// Local setting: the upload address of the ID card reading service (default: the address in OCRIdentityDocumentsService).
        /// </summary>
        public const string OcrServiceUrl = "OcrServiceUrl";

        /// <summary>
        /// Local setting: the base address of the Sendera file exchange (default: the address in SenderaImagesOperationsService).
        /// </summary>
        public const string SenderaBaseUrl = "SenderaBaseUrl";

        /// <summary>
        /// Local setting: the address of the hotel TV system (default: DigitalVisionService.BASE_URL).
        /// </summary>
        public const string TVSystemBaseUrl = "TVSystemBaseUrl";

        /// <summary>
        /// Local setting: the Quendoo PMS API address; QuendooBaseService.BaseURL when not set.
        /// </summary>
        public const string QuendooBaseUrl = "QuendooBaseUrl";

        /// <summary>
        /// Local setting: the HotelRunner API address; the one in ApiEndpoints when not set.
        /// </summary>
        public const string HotelRunnerBaseUrl = "HotelRunnerBaseUrl";

        /// <summary>
        /// Local setting: the Expo push address; the one in MobileNotificationService when not set.
        /// </summary>
        public const string ExpoPushUrl = "ExpoPushUrl";
    }
}
