/*
 * Tests that drive the hotel program's Web API over HTTP through WebApiHost. Each test starts a
 * fresh host, seeds HotelRows into its in-memory data and calls endpoints with HotelRows.Token,
 * then checks both the JSON answers and the rows the calls leave behind. The spa test first adds
 * spa settings and rows through AddSpa, which the spa endpoints read. Get pairs a GET with
 * ReadAsync, which fails the test on any status but 200. Both tests belong to the "Local
 * configuration" collection, so xUnit runs them one at a time.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Models;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Unity;
using Xunit;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;

namespace Telbebex.Tests.WebApi
{
    /// <summary>
    /// The spa and mobile notification endpoints over <see cref="HotelRows"/>.
    /// </summary>
    [Collection("Local configuration")]
    public class SpaAndMobileEndpointsTests
    {
        [Fact]
        public async Task SpaSettingsListsABookingAndItsStay()
        {
            // A new host per test: disposing it closes the server and deletes the local
            // configuration, so nothing carries over to the next test.
            using (var host = new WebApiHost())
            {
                HotelRows.Add(host.Data);
                // Must follow HotelRows.Add, since AddSpa looks up location 100 with Single and
                // throws unless exactly one such row exists.
                AddSpa(host);
                // The one day, as yyyy-MM-dd, that the list queries below pass as both fromDate
                // and toDate.
                string day = HotelRows.Today.ToString("yyyy-MM-dd");

                // The "09:00" setting comes back with seconds, as "09:00:00".
                Assert.Equal("09:00:00", (string)(await Get<JObject>(host, "api/spa"))["FromTime"]);
                Assert.Equal("Elena", (string)(await Get<JArray>(host, "api/spa/employees/")).Single()["Name"]);
                Assert.Equal(110, (int)(await Get<JArray>(host, "api/spa/premises/")).Single()["PremisesId"]);
                Assert.Equal("Sauna", (string)(await Get<JArray>(host, "api/spa/premises/locationId=100")).Single()["PremisesName"]);
                Assert.Equal("Massages", (string)(await Get<JArray>(host, "api/spa/services/categories")).Single()["CategoryName"]);
                // The services list is not assumed to hold only the massage, so the test picks
                // ServiceId 112; the 40 comes from price row 100.
                Assert.Equal(40m, (decimal)(await Get<JArray>(host, "api/spa/services")).Single(s => (int)s["ServiceId"] == 112)["Price"]);
                // Category 100 holds both the category row 111 and the massage 112, yet only the
                // massage is answered.
                Assert.Equal("Massage", (string)(await Get<JArray>(host, "api/spa/services/categoryId=100")).Single()["ServiceName"]);

                // 10:00-11:00 today falls inside the 09:00-18:00 spa hours; Amount 40 is one
                // massage at its price.
                var booking = new { Date = HotelRows.Today, FromTime = HotelRows.Today.AddHours(10), ToTime = HotelRows.Today.AddHours(11), PremisesId = 110, EmployeeId = 100, Services = new[] { 112 }, CustomerId = 100, Amount = 40m };
                var made = await WebApiHost.ReadAsync<JObject>(await host.PostAsync("api/spa/operations", booking, HotelRows.Token));
                int id = (int)made["SpaOperationId"];
                // The answer carries the customer and employee as objects; customer 100 comes from
                // HotelRows.
                Assert.Equal(new object[] { "Ivan Petrov", "Elena", "10:00:00" }, new object[] { (string)made["Customer"]["Name"], (string)made["Employee"]["Name"], (string)made["FromTime"] });
                // Links the new spa operation to operation 100; the next line checks the stored
                // link through the SpaOperations navigation.
                Assert.Equal(HttpStatusCode.OK, (await host.PostAsync($"api/spa/operations/spaOperationId={id}&operationId=100", null, HotelRows.Token)).StatusCode);
                Assert.Equal(id, host.Data.Set<Operation>().Single(o => o.OperationId == 100).SpaOperations.Single().SpaOperationId);
                JToken listed = (await Get<JArray>(host, $"api/spa/operations/premisesId=110&fromDate={day}&toDate={day}")).Single();
                Assert.Equal(new object[] { id, 100 }, new object[] { (int)listed["SpaOperationId"], (int)listed["Operation"]["OperationId"] });
                // Linking the same pair a second time is refused.
                Assert.Equal(HttpStatusCode.BadRequest, (await host.PostAsync($"api/spa/operations/spaOperationId={id}&operationId=100", null, HotelRows.Token)).StatusCode);
                // Without premisesId the day still lists only the one booking.
                Assert.Single(await Get<JArray>(host, $"api/spa/operations/fromDate={day}&toDate={day}"));

                // The taken hour; unknown premises and employee, no services: each field is answered.
                Assert.Equal(HttpStatusCode.BadRequest, (await host.PostAsync("api/spa/operations", booking, HotelRows.Token)).StatusCode);
                // Premises and employee 7 do not exist and the services array is empty, while the
                // customer is valid.
                var wrong = await host.PostAsync("api/spa/operations", new { booking.Date, booking.FromTime, booking.ToTime, PremisesId = 7, EmployeeId = 7, Services = new int[0], CustomerId = 100 }, HotelRows.Token);
                Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
                var errors = (JObject)JObject.Parse(await wrong.Content.ReadAsStringAsync())["ModelState"];
                // Assert.Equal compares sequences in order, so the ModelState keys must come in
                // exactly this order.
                Assert.Equal(new[] { "premisesId", "employeeId", "services" }, errors.Properties().Select(p => p.Name));
            }
        }

        [Fact]
        public async Task MobileNotificationTokensAndBookingsWithoutChannelPolls()
        {
            using (var host = new WebApiHost())
            {
                HotelRows.Add(host.Data);

                // Saving the token with authorization stores one row, checked active on the next
                // line.
                Assert.Equal(HttpStatusCode.OK, (await host.PostAsync("api/mobile-notifications/save-token", new { Token = "push-1", Platform = "android" }, HotelRows.Token)).StatusCode);
                Assert.True(host.Data.Set<MobilePushToken>().Single().IsActive);
                // Deactivation is sent with no Authorization header and still answers 200.
                Assert.Equal(HttpStatusCode.OK, (await host.SendAsync(HttpMethod.Put, "api/mobile-notifications/deactivate-token", new { Token = "push-1" }, null)).StatusCode);
                Assert.False(host.Data.Set<MobilePushToken>().Single().IsActive);

                // With only HotelRows seeded, the booking list is empty and the count is 0.
                Assert.Empty(await Get<JArray>(host, "api/mobile-notifications/all-bookings"));
                Assert.Equal(0, await Get<int>(host, "api/mobile-notifications/count"));
                // Booking 5 is unknown, so the details request is refused.
                Assert.Equal(HttpStatusCode.BadRequest, (await host.GetAsync("api/mobile-notifications/booking-details/5", HotelRows.Token)).StatusCode);
                var booking = await host.PostAsync("api/reservation/booking", new { BookingId = 5 }, HotelRows.Token);
                Assert.Equal(HttpStatusCode.BadRequest, booking.StatusCode);
                // The reason is carried in the error body as BookingNotFound.
                Assert.Contains("BookingNotFound", await booking.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Spa hours 09:00-18:00, the sauna (premises 110) of location 100, the employee Elena, the
        /// category of massages and the massage (40) in it.
        /// </summary>
        private static void AddSpa(WebApiHost host)
        {
            // Spa hours and the 00:30 range are stored through the configuration service in the
            // host's container, not as rows.
            var configuration = host.Container.Resolve<IConfigurationDatabaseServiceBase>();
            configuration.SetSetting(ConfigurationKey.SpaConfigurationStartingHour, "09:00");
            configuration.SetSetting(ConfigurationKey.SpaConfigurationEndingHour, "18:00");
            configuration.SetSetting(ConfigurationKey.SpaConfigurationRange, "00:30");

            var context = host.Data;
            var location = context.Set<Location>().Single(l => l.LocationId == 100);
            // The sauna's reservable item shares id 110 with the premises that points at it.
            var sauna = context.Set<ServiceAndItem>().Add(new ServiceAndItem { ServiceAndItemId = 110, Identifier = ServiceAndItemsType.ReserveItem, Description = "Spa room" });
            context.Set<Premises>().Add(new Premises { OperationItemId = 110, Number = "S1", Name = "Sauna", Capacity = 2, ServiceAndItem = sauna, ServiceAndItemId = 110, Location = location, LocationId = 100 });
            context.Set<Employee>().Add(new Employee { EmployeeId = 100, Number = "1", Name = "Elena" });
            // Category type 100 is the group that both the category row 111 and the massage 112
            // refer to.
            var massages = context.Set<EnumServicesAndItemsType>().Add(new EnumServicesAndItemsType { EnumServicesAndItemsTypeId = 100, MainObjectId = 100, EnumServicesAndItemsTypeName = "Massages", Type = ServiceAndItemGroupTypes.Services });
            context.Set<ServiceAndItem>().Add(new ServiceAndItem { ServiceAndItemId = 111, Identifier = ServiceAndItemsType.SpaServicesCategory, Description = "Massages", EnumServicesAndItemsType = massages, EnumServicesAndItemsTypeId = 100 });
            var massage = context.Set<ServiceAndItem>().Add(new ServiceAndItem { ServiceAndItemId = 112, Identifier = ServiceAndItemsType.Service, Description = "Massage", EnumServicesAndItemsType = massages, EnumServicesAndItemsTypeId = 100 });
            // The price is added to the set and to massage.Prices, so it is reachable both ways
            // before saving.
            massage.Prices.Add(context.Set<ServiceAndItemPrice>().Add(new ServiceAndItemPrice { ServiceAndItemPriceId = 100, ServiceAndItemId = 112, PriceValue = 40m }));
            // The operation item for the massage uses the same id 112 as the service.
            context.Set<OperationItem>().Add(new OperationItem { OperationItemId = 112, ServiceAndItem = massage, ServiceAndItemId = 112 });
            // State 103 has the CheckedIn identifier, with the description "Active".
            context.Set<OperationState>().Add(new OperationState { OperationStateId = 103, Identifier = (int)OperationStateType.CheckedIn, EnumOperationStateId = 103, Description = "Active" });
            // Saved before any request, so the endpoints find these rows.
            context.SaveChanges();
        }

        private static async Task<T> Get<T>(WebApiHost host, string path)
        {
            // ReadAsync asserts 200 before deserializing, so a failing endpoint stops the test
            // with its status code and body in the message.
            return await WebApiHost.ReadAsync<T>(await host.GetAsync(path, HotelRows.Token));
        }
    }
}
