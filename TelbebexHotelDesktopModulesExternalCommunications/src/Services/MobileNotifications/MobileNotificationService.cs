/*
 * Sends Expo push notifications to every active mobile token about created or edited bookings.
 * SendMobileNotifications waits two minutes, then for each booking looks up its latest dispatch
 * record: with none, a Created notice is due; otherwise the caller's condition decides whether an
 * Edited notice is due. The dispatch is logged through LogNotificationSent first, and the push
 * goes out only when that call returns true. SendNotificationAsync posts one batched message list
 * and deletes tokens that Expo reports as DeviceNotRegistered.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.MobileNotification;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using HttpClient = System.Net.Http.HttpClient;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.MobileNotifications
{
    public class MobileNotificationService : IMobileNotificationService
    {
        private readonly IMobilePushTokenDatabaseService _mobilePushTokenDatabaseService;
        private readonly IBookingNotificationDispatchDatabaseService _bookingNotificationDispatchDatabaseService;
        private readonly IConfigurationServiceBase _configurationService;

        /// <summary>
        /// Default push address, used when local configuration holds no string under ExpoPushUrl.
        /// </summary>
        private const string ExpoPushUrl = "https://exp.host/--/api/v2/push/send";

        public MobileNotificationService(IMobilePushTokenDatabaseService mobilePushTokenDatabaseService,
            IBookingNotificationDispatchDatabaseService bookingNotificationDispatchDatabaseService,
            IConfigurationServiceBase configurationService)
        {
            _mobilePushTokenDatabaseService = mobilePushTokenDatabaseService;
            _bookingNotificationDispatchDatabaseService = bookingNotificationDispatchDatabaseService;
            _configurationService = configurationService;
        }

        public async Task SendMobileNotifications(IEnumerable<IBooking> reservations, Func<IBooking, IBookingNotificationDispatch, bool> condition)
        {
            // Fixed two-minute pause before any booking is handled; the returned task completes
            // only after it and all sends.
            await Task.Delay(TimeSpan.FromMinutes(2.0));

            foreach (var res in reservations)
            {
                var latestNotification = await _bookingNotificationDispatchDatabaseService.GetLatestNotificationForBooking(res.BookingId);
                if(latestNotification != null)
                {
                    // A true result from the condition means no Edited notice; the inner if
                    // belongs to this one, as no braces are used.
                    if(!condition(res, latestNotification))
                        if(await _bookingNotificationDispatchDatabaseService.LogNotificationSent(res.BookingId, res.RevisionId,NotificationTypeEnum.Edited, res.LastModifiedDate))
                        {
                            // The title ends with the booking id; the data payload carries the id
                            // so the app can open that booking.
                            await SendNotificationAsync($"{Translator.GetString("strEditedReservationNumber")} {res.BookingId}",
                                    Translator.GetString("strTapToSeeChanges"),
                                    new { bookingId = res.BookingId },
                                    channelId: "newReservationChannel");
                        }     
                }
                else
                {
                    // No earlier dispatch exists, so the booking is treated as new and logged as
                    // Created.
                    if (await _bookingNotificationDispatchDatabaseService.LogNotificationSent(res.BookingId, res.RevisionId, NotificationTypeEnum.Created, res.LastModifiedDate))
                    {
                        await SendNotificationAsync(Translator.GetString("strNewReservationTitle"),
                                Translator.GetString("strTapToConfirmBooking"),
                                new { bookingId = res.BookingId },
                                channelId: "newReservationChannel");
                    }
                }
            }
        }

        /// <summary>
        /// Despite its name, jsonBody is the plain body text of each message; the raw Expo response
        /// body is returned.
        /// </summary>
        private async Task<string> SendNotificationAsync(string title, string jsonBody, object data,
                    string channelId)
        {
            // One message per active token, all sharing the same title, body and data; with no
            // tokens an empty JSON array is still posted.
            var messages = (await _mobilePushTokenDatabaseService.GetActiveTokens())
                .Select(token => new
                {
                    to = token,
                    title = title,
                    body = jsonBody,
                    channelId = channelId,
                    sound = "default",
                    data = data
                }).ToList();

            string json = JsonConvert.SerializeObject(messages);

            using (var client = new HttpClient())
            using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
            {
                // The configured address is used only when it is a string; otherwise the constant
                // applies.
                var response = await client.PostAsync(
                    _configurationService.GetLocalConfiguration(ConfigurationKey.ExpoPushUrl) as string ?? ExpoPushUrl, content);
                var responseBody = await response.Content.ReadAsStringAsync();

                var parsedResponse = JsonConvert.DeserializeObject<ExpoPushResponse>(responseBody);
                // Results are walked one by one; only errors whose details say DeviceNotRegistered
                // cause any action.
                foreach (var result in parsedResponse.Data)
                {
                    if (result.Status == "error")
                    {
                        if (result.Details?.Error == "DeviceNotRegistered")
                        {
                            // The token to delete comes from the error details, and changes are
                            // saved after each deletion.
                            await _mobilePushTokenDatabaseService.DeleteMobilePushToken(result.Details.ExpoPushToken);
                            await _mobilePushTokenDatabaseService.SaveChangesAsync();
                        }
                    }
                }

                return responseBody;
            }
        }
    }
}
