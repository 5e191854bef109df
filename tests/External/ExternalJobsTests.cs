/*
 * Runs the channel-manager jobs of the started program against local loopback servers that answer
 * for Quendoo, HotelRunner and the Expo push service. Each test checks what reaches the database
 * and what those servers receive. Run builds the program with the settings from Feeds, adds the
 * hotel rows to its data context and runs the test body to completion; it stops both reservation
 * feeds in finally, so no poll outlives the test. A feed's Start returns before its poll finishes,
 * so tests wait on the feed's Bookings with WaitFor. QuendooBooking and HotelRunnerReservation
 * build the JSON the servers hand out, with dates relative to today.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Core.Models;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Telbebex.Stubs.OutsideServers;
using Telbebex.Tests.WebApi;
using Unity;
using Xunit;

namespace Telbebex.Tests.External
{
    /// <summary>
    /// The channel-manager jobs run from the program's start against the outside servers' stand-ins:
    /// the feeds of the stand-ins given are switched on, the other addresses point at a closed
    /// loopback port.
    /// </summary>
    [Collection("Local configuration")]
    public class ExternalJobsTests
    {
        private const string Nowhere = "http://127.0.0.1:9";

        /// <summary>
        /// Formats a day counted from today as yyyy-MM-dd; Day(2) and Day(4) are the check-in and
        /// check-out of every generated booking.
        /// </summary>
        private static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

        [Fact]
        public void QuendooPollOffersANewBookingThatIsImportedAckedAndNoLongerOffered()
        {
            using (var quendoo = new QuendooServer())
            {
                quendoo.Start();
                // The booking is queued under the hotel's API key, the key under which the test
                // later reads acknowledgements and pending bookings.
                quendoo.AddBooking(HotelRows.ApiKey, QuendooBooking(501, "r1", "CREATED"));
                Run(quendoo, null, null, async container =>
                {
                    var feed = container.Resolve<IQuendooReservationService>();
                    feed.Start();
                    // The poll runs after Start returns, so the test waits up to the default 20
                    // seconds for booking 501 to be offered.
                    WaitFor(() => feed.Bookings.Any(b => b.BookingId == 501));

                    var result = await feed.SaveOnlineReservation(feed.Bookings.Single());

                    Assert.True(result.Item1, result.Item2);
                    var reservation = container.Resolve<IDataContext>().Set<Reservation>().Single();
                    // The item id is 5010 because QuendooBooking numbers each item as ten times
                    // the booking id.
                    Assert.Equal(new object[] { 501, "r1", 5010 }, new object[] { reservation.BookingId, reservation.RevisionId, reservation.BookingItemId });
                    // Saving acknowledges the booking to the server, which then drops it from its
                    // pending list, and the feed drops it from its own offered list.
                    Assert.Contains(quendoo.Received(HotelRows.ApiKey, "ackBooking"), a => (int)a["booking_id"] == 501);
                    Assert.Empty(quendoo.Bookings(HotelRows.ApiKey));
                    Assert.Empty(feed.Bookings);
                });
            }
        }

        [Fact]
        public void QuendooPollThatCannotReachTheServerKeepsThePendingBookings()
        {
            using (var quendoo = new QuendooServer())
            {
                quendoo.Start();
                quendoo.AddBooking(HotelRows.ApiKey, QuendooBooking(507, "r1", "CREATED"));
                Run(quendoo, null, null, container =>
                {
                    var feed = container.Resolve<IQuendooReservationService>();
                    feed.Start();
                    WaitFor(() => feed.Bookings.Any(b => b.BookingId == 507));

                    // Disposing the server closes it, so the next poll can't connect; the
                    // three-second sleep gives that poll time to run and fail.
                    quendoo.Dispose();
                    feed.Start();
                    Thread.Sleep(3000);

                    Assert.Contains(feed.Bookings, b => b.BookingId == 507);
                    return Task.CompletedTask;
                });
            }
        }

        [Fact]
        public void APaymentAboveTheRoomsAndChargedServicesGoesWholeToTheTourismGroup()
        {
            Run(null, null, null, async container =>
            {
                // No server is started: the payment-plan calculator is called directly on a
                // booking built from the generated JSON.
                var booking = JObject.Parse(QuendooBooking(508, "r1", "CREATED"));
                // The inclusive 20 is part of the room price of 200, so 210 paid is above what is charged.
                booking["booking_items"][0]["services"] = new JArray(new JObject { ["service_id"] = 1, ["ext_service_id"] = 101, ["qty"] = 1, ["price"] = 20m, ["is_inclusive"] = true });
                booking["payments_plans"] = new JArray(new JObject { ["id"] = 1, ["amount"] = 210m, ["currency"] = "EUR", ["paid_date"] = Day(0) });

                var plans = await container.Resolve<IPaymentPlansCalculatorService>().GetExtendedPaymentPlansSeparatedByBookingVatGroupAmounts(booking.ToObject<BookingDTO>());

                // However the amount is split by VAT group, the plans must add up to the full 210
                // paid, the extra 10 included.
                Assert.Equal(210m, plans.Sum(p => p.Amount));
            });
        }

        [Fact]
        public void QuendooCancelledRevisionOfAnImportedBookingCancelsTheStay()
        {
            using (var quendoo = new QuendooServer())
            {
                quendoo.Start();
                quendoo.AddBooking(HotelRows.ApiKey, QuendooBooking(502, "r1", "CREATED"));
                Run(quendoo, null, null, async container =>
                {
                    var feed = container.Resolve<IQuendooReservationService>();
                    feed.Start();
                    WaitFor(() => feed.Bookings.Any());
                    // The first revision is imported so that there is a stay for the cancelled
                    // revision to act on.
                    Assert.True((await feed.SaveOnlineReservation(feed.Bookings.Single())).Item1);

                    // The same booking id arrives again with a new revision and CANCELLED status.
                    quendoo.AddBooking(HotelRows.ApiKey, QuendooBooking(502, "r2", "CANCELLED"));
                    feed.Start();

                    // The wait reads this operation's State on each pass until it holds the
                    // deleted state and the server has no pending booking left.
                    var operation = container.Resolve<IDataContext>().Set<Operation>().Single();
                    WaitFor(() => operation.State.Identifier == (int)OperationStateType.Deleted && !quendoo.Bookings(HotelRows.ApiKey).Any());
                    Assert.Empty(feed.Bookings);
                });
            }
        }

        [Fact]
        public void HotelRunnerPollImportsAReservationAndAPollWithTheSameUpdateAddsNothing()
        {
            using (var hotelRunner = new HotelRunnerServer())
            {
                hotelRunner.Start();
                hotelRunner.AddReservation(HotelRows.HRId, HotelRunnerReservation(701));
                Run(null, hotelRunner, null, async container =>
                {
                    var feed = container.Resolve<IHotelRunnerReservationService>();
                    feed.Start();
                    WaitFor(() => feed.Bookings.Any(b => b.BookingId == 701));
                    var result = await feed.SaveOnlineReservation(feed.Bookings.Single());
                    Assert.True(result.Item1, result.Item2);
                    var context = container.Resolve<IDataContext>();
                    var reservation = context.Set<Reservation>().Single();
                    // LastModifiedDate must equal the updated_at that HotelRunnerReservation sets
                    // to eight in the morning today.
                    Assert.Equal(new object[] { 701, DateTime.Today.AddHours(8) }, new object[] { reservation.BookingId, reservation.LastModifiedDate });

                    // The stand-in answers 701 unchanged and a new 702 after it: once 702 is
                    // offered, the poll has passed over 701.
                    hotelRunner.AddReservation(HotelRows.HRId, HotelRunnerReservation(702));
                    feed.Start();
                    WaitFor(() => feed.Bookings.Any(b => b.BookingId == 702));

                    // 701 isn't offered again and the database still holds one operation, so the
                    // unchanged reservation is neither offered nor imported twice.
                    Assert.DoesNotContain(feed.Bookings, b => b.BookingId == 701);
                    Assert.Single(context.Set<Operation>());
                });
            }
        }

        [Fact]
        public async Task WebApiImportsAPendingBooking()
        {
            using (var quendoo = new QuendooServer())
            {
                quendoo.Start();
                quendoo.AddBooking(HotelRows.ApiKey, QuendooBooking(503, "r1", "APPROVED"));
                using (var host = new WebApiHost(Feeds(quendoo, null, null)))
                {
                    // The Web API host has its own data context, so the hotel rows are added to it
                    // here instead of through Run.
                    HotelRows.Add(host.Data);
                    // PostAsync below passes this same token string, tying the request to the
                    // first user.
                    host.Data.Set<Telbebex.Hotel.Core.Models.ExtendedUser>().First().Token = "e14";
                    host.Data.SaveChanges();
                    var feed = host.Container.Resolve<IQuendooReservationService>();
                    try
                    {
                        feed.Start();
                        WaitFor(() => feed.Bookings.Any());

                        // The endpoint imports the pending booking named by its id; the revision
                        // and acknowledgement checks below show it went through the feed.
                        var response = await host.PostAsync("api/reservation/booking", new { BookingId = 503 }, "e14");

                        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                        Assert.Equal("r1", host.Data.Set<Reservation>().Single(r => r.BookingId == 503).RevisionId);
                        Assert.Contains(quendoo.Received(HotelRows.ApiKey, "ackBooking"), a => (int)a["booking_id"] == 503);
                    }
                    finally
                    {
                        // This test builds its own host instead of going through Run, so it stops
                        // the feed itself.
                        feed.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// The page's view model names WPF types in its constructor (CollectionViewSource), so it is
        /// not built here: the test takes the services its import (GenerateReservationAction, then
        /// OnReservationComplete) and its drop (CancelReservation) call, in their order, up to the
        /// list and view refreshes.
        /// </summary>
        [Fact]
        public void ChannelManagerPageImportsConfirmsAndDropsBookings()
        {
            using (var quendoo = new QuendooServer())
            {
                quendoo.Start();
                // Both bookings are queued together as one JSON array, and the wait below needs
                // both to be offered.
                quendoo.AddBooking(HotelRows.ApiKey, "[" + QuendooBooking(504, "r1", "CREATED") + "," + QuendooBooking(505, "r1", "CREATED") + "]");
                Run(quendoo, null, null, async container =>
                {
                    var feed = container.Resolve<IQuendooReservationService>();
                    feed.Start();
                    WaitFor(() => feed.Bookings.Count() == 2);
                    var booking = feed.Bookings.Single(b => b.BookingId == 504);
                    // The options and the room are worked out from the first item with a non-zero
                    // quantity.
                    var item = booking.BookingItems.First(p => p.Quantity != 0);
                    var helper = container.Resolve<IQuendooHelperService>();
                    var options = await helper.GenerateOption(booking, item);
                    var roomType = container.Resolve<IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(item.RoomExtendedTypeIdentifier.GetValueOrDefault());
                    var room = await helper.SetRoom(roomType, booking, null, null);

                    // GenerateReservation hands the created operation to the callback, which
                    // confirms the booking whose id that operation's reservation carries.
                    await container.Resolve<IReservationGenerator>().GenerateReservation(container, options, room, async operation =>
                        await feed.ConfirmBooking(feed.Bookings.First(b => b.BookingId == operation.Reservation.BookingId)));
                    // 505 is confirmed without a reservation being generated, so it is
                    // acknowledged to the server yet adds no reservation.
                    await feed.ConfirmBooking(feed.Bookings.Single(b => b.BookingId == 505));

                    var reservation = container.Resolve<IDataContext>().Set<Reservation>().Single();
                    Assert.Equal(new object[] { 504, "r1" }, new object[] { reservation.BookingId, reservation.RevisionId });
                    // Distinct lets a booking be acknowledged more than once; only the set of ids
                    // is checked.
                    Assert.Equal(new[] { 504, 505 }, quendoo.Received(HotelRows.ApiKey, "ackBooking").Select(a => (int)a["booking_id"]).Distinct().OrderBy(i => i));
                    Assert.Empty(feed.Bookings);
                    Assert.Empty(quendoo.Bookings(HotelRows.ApiKey));
                });
            }
        }

        [Fact]
        public void SyncsSendTheAvailabilityAndPricesTheStaysLeave()
        {
            using (var quendoo = new QuendooServer())
            using (var hotelRunner = new HotelRunnerServer())
            {
                quendoo.Start();
                hotelRunner.Start();
                Run(quendoo, hotelRunner, null, async container =>
                {
                    // A second active location is set up for neither channel manager.
                    container.Resolve<IDataContext>().Set<Location>().Add(new Location { LocationId = 101, MainObjectId = 112, Name = "Annex", IsActive = true, IsHRActive = true });
                    container.Resolve<IDataContext>().SaveChanges();
                    // Two rooms of the type; one is taken for the nights of days +1 and +2.
                    var room = container.Resolve<IDataContext>().Set<Room>().First();
                    var stay = await container.Resolve<IOperationsServices>().MakeReservation(room, new Customer { Name = "Stay" }, DateTime.Today.AddDays(1), DateTime.Today.AddDays(3), OperationStateType.ConfirmedReservation, 0m);

                    // The Quendoo sync sends availability by quantity and date ranges; the
                    // HotelRunner calls send the daily data and then the prices for the hotel.
                    await container.Resolve<IQuendooSyncronizationService>().SendRoomTypesSyncByQuantitiesAndDatesData();
                    var hotelRunnerSync = container.Resolve<IHotelRunnerSynchronizationService>();
                    await hotelRunnerSync.SendSynchronizationData(true);
                    await hotelRunnerSync.SynchronizePrices(HotelRows.HRId);

                    var values = quendoo.Received(HotelRows.ApiKey, "updateAvailability").SelectMany(b => b["values"]).ToList();
                    // Quendoo must get two rooms from today and one room for the range from day +1
                    // to day +2, the nights the stay takes.
                    Assert.Contains(values, v => (int)v["qty"] == 2 && (string)v["date_from"] == Day(0));
                    Assert.Contains(values, v => (int)v["qty"] == 1 && (string)v["date_from"] == Day(1) && (string)v["date_to"] == Day(2));
                    var dates = hotelRunner.Received(HotelRows.HRId, "daily").SelectMany(b => b["rooms"]).SelectMany(r => r["dates"]).ToList();
                    // The daily message must hold exactly one entry for each taken night, each
                    // with availability 1.
                    Assert.Equal(new[] { "1", "1" }, new[] { Day(1), Day(2) }.Select(d => (string)dates.Single(x => (string)x["date"] == d)["availability"]));
                    var ranges = hotelRunner.Received(HotelRows.HRId, "range");
                    // The range messages carry the room code with availability 2 and the rate code
                    // with the price as a two-decimal string.
                    Assert.Contains(ranges, r => (string)r["room_code"] == HotelRows.RoomCode && (string)r["availability"] == "2");
                    Assert.Contains(ranges, r => (string)r["rate_code"] == HotelRows.RateCode && (string)r["price"] == "100.00");

                    // A run that changes only day +5, then the stay is cancelled: its nights go back to both rooms.
                    await container.Resolve<IOperationsServices>().MakeReservation(room, new Customer { Name = "Later" }, DateTime.Today.AddDays(5), DateTime.Today.AddDays(6), OperationStateType.ConfirmedReservation, 0m);
                    await hotelRunnerSync.SendSynchronizationData();
                    ((Operation)stay).State = new Telbebex.Hotel.Core.Models.OperationState { OperationStateId = 199, Identifier = (int)OperationStateType.Deleted };
                    await hotelRunnerSync.SendSynchronizationData();
                    // Last picks the daily message of the final run, where both nights show two
                    // rooms again.
                    var freed = hotelRunner.Received(HotelRows.HRId, "daily").Last()["rooms"].SelectMany(r => r["dates"]).ToList();
                    Assert.Equal(new[] { "2", "2" }, new[] { Day(1), Day(2) }.Select(d => (string)freed.Single(x => (string)x["date"] == d)["availability"]));
                });
            }
        }

        /// <summary>
        /// Waits out the 2 minutes the push keeps after a poll (MobileNotificationService).
        /// </summary>
        [Fact]
        public void ExpoPushAfterAPollReachesTheStandInAndAnUnregisteredTokenIsDeleted()
        {
            using (var quendoo = new QuendooServer())
            using (var expo = new ExpoPushServer())
            {
                quendoo.Start();
                expo.Start();
                quendoo.AddBooking(HotelRows.ApiKey, QuendooBooking(506, "r1", "CREATED"));
                expo.MarkUnregistered("ExponentPushToken[gone]");
                Run(quendoo, null, expo, async container =>
                {
                    var tokens = container.Resolve<IMobilePushTokenDatabaseService>();
                    await tokens.AddOrUpdateMobilePushToken("ExponentPushToken[kept]", "android");
                    await tokens.AddOrUpdateMobilePushToken("ExponentPushToken[gone]", "ios");
                    await tokens.SaveChangesAsync();
                    container.Resolve<IQuendooReservationService>().Start();

                    // The wait is raised to 180 seconds to cover the push delay; a count of two
                    // matches the two stored tokens.
                    WaitFor(() => expo.Pushes.Count >= 2, 180);
                    Assert.All(expo.Pushes, p => Assert.Equal(506, (int)p["data"]["bookingId"]));
                    Assert.Contains(expo.Pushes, p => (string)p["to"] == "ExponentPushToken[gone]");
                    // The push server reports the gone token as unregistered, and the service then
                    // deletes it, leaving only the kept token active.
                    WaitFor(() => tokens.GetActiveTokens().Result.Count() == 1);
                    Assert.Equal("ExponentPushToken[kept]", tokens.GetActiveTokens().Result.Single());
                });
            }
        }

        /// <summary>
        /// The local settings the start reads: the feeds of the stand-ins given switched on, and the
        /// outside servers' addresses.
        /// </summary>
        private static (string Key, object Value)[] Feeds(LoopbackServer quendoo, LoopbackServer hotelRunner, LoopbackServer expo)
        {
            // Each feed's switch is the string form of whether its server was given, True or
            // False, and the address of a server not given falls back to Nowhere.
            return new (string, object)[]
            {
                (ConfigurationKey.IsActiveQuendooCommunication, (quendoo != null).ToString()),
                (ConfigurationKey.HRConfigurationIsActive, (hotelRunner != null).ToString()),
                (ConfigurationKey.QuendooBaseUrl, quendoo?.BaseUrl ?? Nowhere),
                (ConfigurationKey.HotelRunnerBaseUrl, hotelRunner?.BaseUrl ?? Nowhere),
                (ConfigurationKey.ExpoPushUrl, expo?.BaseUrl ?? Nowhere),
            };
        }

        /// <summary>
        /// Starts the program with the in-memory data and the feeds' settings, puts the hotel rows in
        /// and runs the test; the feeds are stopped and the settings deleted afterwards.
        /// </summary>
        private static void Run(LoopbackServer quendoo, LoopbackServer hotelRunner, LoopbackServer expo, Func<IUnityContainer, Task> test)
        {
            using (var program = new LocalProgram(Feeds(quendoo, hotelRunner, expo)))
            {
                IUnityContainer container = program.Container;
                // The hotel rows go in before the test body, so the feeds find the location, room
                // type, price list and keys that the generated bookings refer to.
                HotelRows.Add(container.Resolve<IDataContext>());
                try
                {
                    // GetAwaiter().GetResult() blocks until the async body ends and rethrows its
                    // exception as it is, not wrapped in an AggregateException as Wait would.
                    test(container).GetAwaiter().GetResult();
                }
                finally
                {
                    // Both feeds are stopped even when only one was started, so no poll keeps
                    // running once the program is disposed.
                    container.Resolve<IQuendooReservationService>().Stop();
                    container.Resolve<IHotelRunnerReservationService>().Stop();
                }
            }
        }

        /// <summary>
        /// Polls the condition every 100 milliseconds and fails with "timed out" once the deadline
        /// passes. The condition is checked before the deadline, so a condition that turns true at
        /// the last moment still passes.
        /// </summary>
        private static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(100);
            }
        }

        private static string QuendooBooking(int id, string revision, string status)
        {
            var guest = new JObject { ["name"] = "Ivan Petrov", ["is_adult"] = true, ["age"] = 40 };
            var item = new JObject
            {
                ["booking_item_id"] = id * 10, ["qty"] = 1, ["room_price"] = 200m, ["currency"] = "EUR", ["ext_room_id"] = HotelRows.RoomType,
                ["ext_rate_id"] = HotelRows.PricelistMainId, ["ext_meal_id"] = HotelRows.PackageMainId, ["services"] = new JArray(),
                ["beds_preferences"] = new JArray(), ["guests"] = new JArray(guest),
            };
            return new JObject
            {
                ["booking_id"] = id, ["revision_id"] = revision, ["status"] = status, ["ext_property_id"] = HotelRows.LocationMainId,
                ["checkin_date"] = Day(2), ["checkout_date"] = Day(4), ["currency"] = "EUR", ["booking_platform_name"] = "Booking.com",
                ["client"] = new JObject { ["name"] = "Ivan Petrov" }, ["payments_plans"] = new JArray(), ["booking_items"] = new JArray(item),
            }.ToString();
        }

        private static string HotelRunnerReservation(int id)
        {
            var room = new JObject
            {
                ["id"] = id * 10, ["state"] = "confirmed", ["code"] = HotelRows.RoomCode, ["rate_code"] = HotelRows.RateCode,
                ["meal_plan_presentation"] = "BB", ["price"] = 200m, ["total_adult"] = 2, ["total_guest"] = 2, ["child_ages"] = new JArray(),
                ["checkin_date"] = Day(2), ["checkout_date"] = Day(4), ["extras"] = new JArray(), ["comments"] = new JArray(),
                ["daily_prices"] = new JArray(new JObject { ["date"] = Day(2), ["price"] = 100m }, new JObject { ["date"] = Day(3), ["price"] = 100m }),
            };
            return new JObject
            {
                ["reservation_id"] = id, ["hr_number"] = "HR" + id, ["message_uid"] = "m" + id, ["state"] = "confirmed",
                ["updated_at"] = Day(0) + "T08:00:00", ["checkin"] = Day(2), ["checkout"] = Day(4), ["currency"] = "EUR", ["total"] = 200m,
                ["guest"] = "Maria Ivanova", ["country"] = "BG", ["address"] = new JObject { ["email"] = "m@example.com", ["phone"] = "1" },
                ["payments"] = new JArray(), ["rooms"] = new JArray(room),
            }.ToString();
        }
    }
}
