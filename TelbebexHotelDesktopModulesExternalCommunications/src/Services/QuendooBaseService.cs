/*
 * Shared base for services that call a booking platform's PMS API. It holds the endpoint path
 * constants, builds request URLs that carry the API key as a query parameter, and formats
 * date-range arguments for availability calls. The base address is read from local configuration
 * each time a URL is built and falls back to BaseURL. Derived services get JSON settings that
 * write dates without a time part.
 */
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Unity;
using Newtonsoft.Json;
using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services
{
    public class QuendooBaseService
    {
        /// <summary>
        /// Used to resolve the configuration service on every URL build, so a changed local setting
        /// takes effect without recreating the service.
        /// </summary>
        protected readonly IUnityContainer container;
        protected readonly JsonSerializerSettings _jsonSerializerSettings;

        public const string BaseURL = "https://www.platform.quendoo.com/api/pms/v1";

        public const string PropertyGetEndPointComponent = "/Property/getPropertySettings";
        public const string PropertyPostEndPointComponent = "/Property/postExternalPropertyData";
        public const string AvailabilityGetEndPointComponenet = "/Availability/getAvailability";
        public const string AvailabilityPostEndPointComponenet = "/Availability/updateAvailability";
        public const string BookingsGetEndPointComponenet = "/Booking/getBookings";
        public const string BookingsPostConfirmComponenet = "/Booking/ackBooking";
        public const string BookingsPostEndPointComponenet = "";

        public QuendooBaseService(IUnityContainer container)
        {
            this.container = container;
            // Dates serialise as year-month-day only, the same form GetAvailabilityArgs uses in
            // query strings.
            _jsonSerializerSettings = new JsonSerializerSettings() { DateFormatString = "yyyy-MM-dd" };
        }

        /// <summary>
        /// For component "/Booking/getBookings" and key "k" this gives
        /// "&lt;base&gt;/Booking/getBookings?api_key=k"; extra arguments start with "&amp;" so they
        /// can be appended directly.
        /// </summary>
        protected string GenerateRequestURL(string component, string apiKey)
        {
            return this.QuendooBaseUrl + component + "?api_key=" + apiKey;
        }

        /// <summary>
        /// Produces exactly the same shape of URL as GenerateRequestURL.
        /// </summary>
        protected string GenerateConfirmURL(string component, string apiKey)
        {
            return this.QuendooBaseUrl + component + "?api_key=" + apiKey;
        }

        /// <summary>
        /// The local setting QuendooBaseUrl, or BaseURL when it is not set.
        /// </summary>
        private string QuendooBaseUrl
            => (this.container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKey.QuendooBaseUrl) as string) ?? BaseURL;

        /// <summary>
        /// Returns a string to append after a generated URL: date_from and date_to in yyyy-MM-dd
        /// form, plus the fixed sysres value.
        /// </summary>
        protected string GetAvailabilityArgs(DateTime fromDate, DateTime toDate)
        {
            return $"&date_from={fromDate.ToString("yyyy-MM-dd")}&date_to={toDate.ToString("yyyy-MM-dd")}&sysres=qdo";
        }
    }
}
