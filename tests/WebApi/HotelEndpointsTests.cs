/*
 * Drives the hotel endpoints of a WebApiHost seeded by HotelRows and checks the JSON answers
 * against the seeded numbers. Start builds a host and adds the rows, and Get reads an authorized
 * answer as the requested type. Some tests also change the host's data directly between requests
 * and read it back afterwards, to see what a request stored or how an answer changes.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Models;
using Xunit;

namespace Telbebex.Tests.WebApi
{
    /// <summary>
    /// The hotel's endpoints over <see cref="HotelRows"/>: rooms, pricelists, reservations and
    /// operations, reports.
    /// </summary>
    [Collection("Local configuration")]
    public class HotelEndpointsTests
    {
        /// <summary>
        /// Dates go into paths as yyyy-MM-dd, built from the same HotelRows.Today that the seed
        /// used, so both always agree on the day.
        /// </summary>
        private static readonly string Today = HotelRows.Today.ToString("yyyy-MM-dd");

        /// <summary>
        /// This is the seeded stay's end date, so the range from today to here covers its two
        /// nights.
        /// </summary>
        private static readonly string InTwoDays = HotelRows.Today.AddDays(2).ToString("yyyy-MM-dd");

        [Fact]
        public async Task RoomsTheirTypesStatusesAndAvailability()
        {
            using (var host = Start())
            {
                var locations = await Get<JArray>(host, "api/user/locations");
                Assert.Equal("Seaside", (string)locations.Single()["LocationName"]);
                var types = await Get<JArray>(host, "api/roomtypes");
                Assert.Equal(new object[] { 100, "Double sea view", 2 }, new object[] { (int)types[0]["RoomTypes"][0]["ExtendedTypeId"], (string)types[0]["RoomTypes"][0]["ExtendedTypeName"], (int)types[0]["RoomTypes"][0]["PriceCategoriesCount"] });
                // Without a location, both rooms come back. With location 100 they come in number
                // order, and an unknown location gives an empty list rather than an error.
                Assert.Equal(2, (await Get<JArray>(host, "api/rooms")).Count);
                Assert.Equal(new[] { "100", "101" }, (await Get<JArray>(host, "api/rooms/locationId=100")).Select(r => (string)r["Number"]));
                Assert.Empty(await Get<JArray>(host, "api/rooms/locationId=7"));

                // The room id and the new status both travel in the path; the test then reads the
                // change straight from the data.
                Assert.Equal(HttpStatusCode.OK, (await host.PostAsync("api/rooms/roomId=100&status=NeedsCleaning", null, HotelRows.Token)).StatusCode);
                Assert.Equal(RoomStatusTypes.NeedsCleaning, host.Data.Set<Room>().Single(r => r.MainObjectId == 100).RoomStatus);

                // Room 101 is taken by the stay tonight and tomorrow night.
                var free = await Get<JArray>(host, $"api/availablerooms/fromDate={Today}&toDate={InTwoDays}");
                // Over the two nights, only room 100 is free.
                Assert.Equal(new[] { 100 }, free.Select(r => (int)r["RoomId"]));
                // The same availability request is sent before and after an operation on room 100
                // (today to tomorrow) is added straight to the data. Only that added row changes
                // the answer from true to false.
                Assert.True(await WebApiHost.ReadAsync<bool>(await host.PostAsync("api/availability", new { OperationItemId = 101, FromDate = HotelRows.Today, ToDate = HotelRows.Today.AddDays(2) }, HotelRows.Token)));
                // Id 101 keeps clear of the seeded operation 100.
                host.Data.Set<Operation>().Add(new Operation { OperationId = 101, MainObjectId = 101, OperationItem = host.Data.Set<Room>().Single(r => r.MainObjectId == 100), OperationItemId = 100, FromDate = HotelRows.Today, ToDate = HotelRows.Today.AddDays(1) });
                host.Data.SaveChanges();
                Assert.False(await WebApiHost.ReadAsync<bool>(await host.PostAsync("api/availability", new { OperationItemId = 101, FromDate = HotelRows.Today, ToDate = HotelRows.Today.AddDays(2) }, HotelRows.Token)));
            }
        }

        [Fact]
        public async Task PricelistsTotalsAndPackage()
        {
            using (var host = Start())
            {
                var pricelists = await Get<JArray>(host, "api/pricelists/locationId=100");
                Assert.Equal(new object[] { 100, "Summer", 100, 100 }, new object[] { (int)pricelists[0]["MainObjectId"], (string)pricelists[0]["Name"], (int)pricelists[0]["PackageId"], (int)pricelists[0]["LocationId"] });
                // Two nights of the room, two adults and a child: 2 x (50 + 2 x 20 + 10).
                Assert.Equal(200m, await Get<decimal>(host, $"api/pricelists/fromDate={Today}&toDate={InTwoDays}&pricelistId=100&roomTypeId=100&adults=2?children=5"));
                // On the v1 route, one adult on room 100 costs 2 nights x (50 room + 20 adult) =
                // 140.
                Assert.Equal(140m, await Get<decimal>(host, $"api/v1/pricelists?FromDate={Today}&ToDate={InTwoDays}&PricelistId=100&RoomId=100&Adults=1"));
                var package = await Get<JObject>(host, "api/packages/packageId=100");
                // The package has one service, Dinner, coming from its single PackageItem.
                Assert.Equal(new[] { "Half board", "Dinner" }, new[] { (string)package["Name"], (string)package["services"].Single() });
            }
        }

        [Fact]
        public async Task ReservationsOperationsAndReports()
        {
            using (var host = Start())
            {
                string later = HotelRows.Today.AddDays(10).ToString("yyyy-MM-dd");
                // Room 100 from day 3 to day 5 with two adults and a five-year-old gives 2 x (50 +
                // 2 x 20 + 10) = 200 from pricelist 100. This price is read back below as
                // operation 101.
                var first = new { OperationItemId = 100, FromDate = HotelRows.Today.AddDays(3), ToDate = HotelRows.Today.AddDays(5), AdultsCount = 2, ChildCount = 1, ChildrenAges = new[] { 5 }, CustomerName = "Maria", PricelistId = 100, PackageId = 100, Reference = "R-1" };
                Assert.Equal(HttpStatusCode.OK, (await host.PostAsync("api/reservation", first, HotelRows.Token)).StatusCode);
                // On the v1 route this reservation brings its own Price of 90 and no package, for
                // the single night from day 6 to day 7.
                var second = new { OperationItemId = 100, FromDate = HotelRows.Today.AddDays(6), ToDate = HotelRows.Today.AddDays(7), AdultsCount = 1, CustomerName = "Anna", Price = 90m, PricelistId = 100 };
                Assert.Equal(HttpStatusCode.OK, (await host.PostAsync("api/v1/reservation", second, HotelRows.Token)).StatusCode);

                // The test expects the first new reservation to take id 101, after the seeded
                // operation 100.
                var reservation = await Get<JObject>(host, "api/reservation/operationId=101");
                Assert.Equal(new object[] { 100, "Maria", 200m, 100, 100, "R-1", 5 }, new object[] { (int)reservation["OperationItemId"], (string)reservation["CustomerName"], (decimal)reservation["Price"], (int)reservation["PricelistId"], (int)reservation["PackageId"], (string)reservation["Reference"], (int)reservation["Children"].Single()["Age"] });
                // The seeded stay and both new reservations fall between today and day 10, listed
                // by their ten-digit numbers.
                Assert.Equal(new[] { "0000000100", "0000000101", "0000000102" }, (await Get<JArray>(host, $"api/operations/fromDate={Today}&toDate={later}")).Select(o => (string)o["Number"]));
                var scheduler = await Get<JArray>(host, $"api/operations/fromDate={Today}&toDate={later}/scheduler");
                // The first scheduler row is the seeded stay, titled by its guest, with one entry
                // per night on room 101.
                Assert.Equal(new object[] { "Ivan Petrov", 2, 101 }, new object[] { (string)scheduler[0]["Title"], scheduler[0]["nights"].Count(), (int)scheduler[0]["nights"][0]["RoomId"] });
                var schedulerV1 = await Get<JArray>(host, $"api/v1/operations/fromDate={Today}&toDate={later}/scheduler");
                // Nights per operation: 2 for the stay (day 0 to 2), 2 for the first reservation
                // (day 3 to 5), and 1 for the second (day 6 to 7).
                Assert.Equal(new[] { 2, 2, 1 }, schedulerV1.Select(o => o["Nights"].Count()));
                // Filtering by room 101 leaves only the seeded stay.
                Assert.Equal(new[] { 100 }, (await Get<JArray>(host, $"api/operations/roomId=101&fromDate={Today}&toDate={later}")).Select(o => (int)o["OperationId"]));

                var bill = await Get<JObject>(host, "api/operations/100/bill");
                // The stay's bill has a full amount of 100 (two nights at 50) and 80 paid by the
                // seeded card payment.
                Assert.Equal(new object[] { "Ivan Petrov", 100m, 80m }, new object[] { (string)bill["Titular"]["Name"], (decimal)bill["Accounts"][0]["FullAmount"], (decimal)bill["Accounts"][0]["Paid"] });
                var package = await Get<JObject>(host, "api/operations/100/package");
                Assert.Equal("Half board", (string)package["PackageModels"][0]["Name"]);

                var statistics = await Get<JObject>(host, "api/statistics");
                // One reservation counts for today because the seeded stay starts today; there are
                // no departures, and the first payment is the 80.
                Assert.Equal(new[] { 1, 0, 80 }, new[] { (int)statistics["ReservationsAccomodatedModel"]["ReservationsCountToday"], (int)statistics["DeparturesDeparturedModel"]["DeparturesCount"], (int)statistics["Payments"][0]["Amount"] });
                var busyness = await Get<JArray>(host, $"api/reports/busyness/fromDate={Today}&toDate={InTwoDays}");
                // The report has one entry per day from today to day 2. Room 101 is occupied on
                // today and tomorrow, but not on the stay's end date.
                Assert.Equal(new[] { 1, 1, 0 }, busyness.Select(d => (int)d["OccupiedCount"]));
                var payments = await Get<JArray>(host, $"api/reports/payments/fromDate={Today}&toDate={Today}");
                // Today's only payment comes back under the card type's identifier, with 80.
                Assert.Equal(new object[] { (int)PaymentTypeType.Card, 80m }, new object[] { (int)payments.Single()["CategoryTypeIdentifier"], (decimal)payments.Single()["Amount"] });
            }
        }

        [Fact]
        public async Task TheErrorAnswers()
        {
            using (var host = Start())
            {
                // Room 101 from day 1 to day 3 overlaps the stay's second night, so both
                // reservation routes answer 409.
                var stay = new { OperationItemId = 101, FromDate = HotelRows.Today.AddDays(1), ToDate = HotelRows.Today.AddDays(3), AdultsCount = 1, CustomerName = "Maria", PricelistId = 100 };
                Assert.Equal(HttpStatusCode.Conflict, (await host.PostAsync("api/reservation", stay, HotelRows.Token)).StatusCode);
                Assert.Equal(HttpStatusCode.Conflict, (await host.PostAsync("api/v1/reservation", stay, HotelRows.Token)).StatusCode);
                // The end date is before the start date.
                var backwards = new { OperationItemId = 100, FromDate = HotelRows.Today.AddDays(3), ToDate = HotelRows.Today.AddDays(1), AdultsCount = 1, PricelistId = 100 };
                Assert.Equal(HttpStatusCode.BadRequest, (await host.PostAsync("api/reservation", backwards, HotelRows.Token)).StatusCode);
                Assert.Equal(HttpStatusCode.BadRequest, (await host.PostAsync("api/v1/reservation", backwards, HotelRows.Token)).StatusCode);
                // No adults.
                var nobody = new { OperationItemId = 100, FromDate = HotelRows.Today.AddDays(3), ToDate = HotelRows.Today.AddDays(4), AdultsCount = 0, PricelistId = 100 };
                Assert.Equal(HttpStatusCode.BadRequest, (await host.PostAsync("api/v1/reservation", nobody, HotelRows.Token)).StatusCode);
                Assert.Equal(HttpStatusCode.BadRequest, (await host.PostAsync("api/reservation", nobody, HotelRows.Token)).StatusCode);
                // Reversed dates also get 400 on available rooms.
                Assert.Equal(HttpStatusCode.BadRequest, (await host.GetAsync($"api/availablerooms/fromDate={InTwoDays}&toDate={Today}", HotelRows.Token)).StatusCode);
                // A date that cannot be parsed gets 400 rather than a server error.
                Assert.Equal(HttpStatusCode.BadRequest, (await host.GetAsync("api/reports/busyness/fromDate=never&toDate=" + Today, HotelRows.Token)).StatusCode);
                // None of the rejected requests may store anything, so only the seeded operation
                // remains.
                Assert.Equal(1, host.Data.Set<Operation>().Count());
            }
        }

        /// <summary>
        /// Each test gets its own host with the rows added; disposing it is left to the test's
        /// using block.
        /// </summary>
        private static WebApiHost Start()
        {
            var host = new WebApiHost();
            HotelRows.Add(host.Data);
            return host;
        }

        /// <summary>
        /// Every read carries HotelRows.Token, which the seed gives to user 1.
        /// </summary>
        private static async Task<T> Get<T>(WebApiHost host, string path)
        {
            return await WebApiHost.ReadAsync<T>(await host.GetAsync(path, HotelRows.Token));
        }
    }
}
