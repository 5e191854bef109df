/*
 * Pushes local room availability and prices for groups of active locations to a remote channel
 * API, and reads that API's room list into room-type mappings. Availability comes from the room
 * database, reserving operations and blocking operations. It is turned into per-day counts per
 * remote inventory code, compared with the last state saved in a JSON file beside the executable,
 * and sent as chunked PUT requests through the rate limiter. An annual run first clears the saved
 * state for a property and pushes a year-long full-count range, so the daily pass that follows
 * resends every day. Runs per HRId are serialized by a per-id semaphore, and the saved state is
 * rewritten only when every chunk for that id succeeds.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Helpers.EqualityComparers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.RoomsAndRoomTypes;
using Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.HotelRunner
{
    /// <summary>
    /// Every remote call goes through a URL built by the resolved IHotelRunnerService from a token
    /// and an id, plus extra query parameters where needed.
    /// </summary>
    public class SynchronizationService : IHotelRunnerSynchronizationService
    {
        private readonly IHotelRunnerService _hotelRunnerService;
        private readonly IApiRateLimiterService _rateLimitService;
        /// <summary>
        /// Not readonly because RoomService fills it lazily; GeneratePricesUpdateDTOs reads this
        /// field directly, so it must be resolved through RoomService before that method runs.
        /// </summary>
        private IRoomTypeMappingDatabaseService _roomService;
        private readonly IUnityContainer _container;
        private readonly string _token;
        private readonly string _id;
        /// <summary>
        /// One single-slot semaphore per HRId, created on first use and kept for the life of this
        /// instance. Two overlapping SendSynchronizationData calls on the same instance handle the
        /// same id one after the other, while different ids don't wait on each other.
        /// </summary>
        private readonly ConcurrentDictionary<string, SemaphoreSlim> _semaphoreByHrId = new ConcurrentDictionary<string, SemaphoreSlim>();

        public SynchronizationService(IUnityContainer container)
        {
            _container = container;
            // These two services are resolved once at construction; the room mapping service is
            // resolved later, on first use.
            _hotelRunnerService = _container.Resolve<IHotelRunnerService>();
            _rateLimitService = _container.Resolve<IApiRateLimiterService>();
        }

        /// <summary>
        /// Resolves the mapping service on first access and caches it in _roomService; later
        /// accesses reuse the cached instance.
        /// </summary>
        private IRoomTypeMappingDatabaseService RoomService { get => _roomService ?? (_roomService = _container.Resolve<IRoomTypeMappingDatabaseService>()); }

        /// <summary>
        /// Fetches the remote room list for a token and id. A missing token or id, a non-200
        /// status, an empty body or any exception returns an empty RoomListResponse instead of
        /// throwing; a body that deserializes to null makes the result null.
        /// </summary>
        private async Task<RoomListResponse> GetRoomListAsync(string token, string id)
        {
            using HttpClient client = new HttpClient();
            {
                RoomListResponse roomList = new RoomListResponse();
                // Checked before the URL is built, so no request goes out without both values.
                if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(id))
                    return roomList;

                string requestURL = _hotelRunnerService.GenerateRequestURL(ApiEndpoints.GetRoomsComponent, token, id);
                try
                {
                    HttpResponseMessage response = await client.GetAsync(requestURL).ConfigureAwait(false);
                    // Only 200 counts as success; any other status, including other 2xx codes,
                    // returns the empty response.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        return roomList;

                    string responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(responseString))
                    {
                        // Malformed JSON lands in the catches below and leaves the empty response
                        // in place.
                        roomList = JsonConvert.DeserializeObject<RoomListResponse>(responseString);
                    }
                }
                catch (JsonSerializationException) { /* Ignored */ }
                catch (JsonReaderException) { /* Ignored */ }
                catch (Exception) { /* All Other */ }
                return roomList;
            }
        }

        /// <summary>
        /// Sends one JSON body, normally one chunk from ProcessRooms, by PUT to the daily update
        /// endpoint and reports whether the server answered 200. Any exception, including one from
        /// the rate limiter, gives false. SendRoomTypesSyncByQuantitiesAndDatesData uses that
        /// result to decide whether to save its state file.
        /// </summary>
        public async Task<bool> UpdateIRoomsDailyAsync(string data, string token, string id, string propertyId)
        {
            using var client = new HttpClient();
            try
            {
                string url = _hotelRunnerService.GenerateRequestURL(ApiEndpoints.UpdateRoomsDailyComponent, token, id);
                // The request runs inside the rate limiter's delegate, and the content is created
                // and disposed inside that delegate, so each invocation builds its own body.
                HttpResponseMessage response = await _rateLimitService.ExecuteAsync(async () =>
                {
                    using StringContent content = new StringContent(data, Encoding.UTF8, "application/json");
                    return await client.PutAsync(url, content).ConfigureAwait(false);
                });
                // A null response from the limiter compares as not OK and gives false.
                return response?.StatusCode == System.Net.HttpStatusCode.OK;
            }
            catch (JsonSerializationException) { /* Ignored */ return false; }
            catch (JsonReaderException) { /* Ignored */ return false; }
            catch (Exception) { /*All other */ return false; }
        }

        /// <summary>
        /// Sends one date-range update through query parameters with an empty JSON body. With
        /// isAvailabilityUpdate set it uses the room_code and availability form with stop_sale
        /// fixed at 0; otherwise it uses the rate_code and price form. The response is not
        /// inspected and every exception is swallowed, so callers can't tell whether an update was
        /// accepted.
        /// </summary>
        public async Task UpdateRoomsRangeAsync(DateRangeUpdateDTO rangeUpdateDTO, string token, string id, bool isAvailabilityUpdate)
        {
            using HttpClient client = new HttpClient();
            try
            {
                string url = string.Empty;
                if (isAvailabilityUpdate)
                {
                    // Dates go out as yyyy-MM-dd. For example, room code "A" with availability "5"
                    // from today to one year later appends room_code=A, both dates, availability=5
                    // and stop_sale=0 to the base URL.
                    url = $"{_hotelRunnerService.GenerateRequestURL(ApiEndpoints.UpdateRoomsDateRangeComponent, token, id)}&room_code={rangeUpdateDTO.RoomCode}" +
                                                                                                                    $"&start_date={rangeUpdateDTO.StartDate:yyyy-MM-dd}" +
                                                                                                                    $"&end_date={rangeUpdateDTO.EndDate:yyyy-MM-dd}" +
                                                                                                                    $"&availability={rangeUpdateDTO.Availability}" +
                                                                                                                    $"&stop_sale=0";
                }
                else
                {
                    // Invariant culture with "0.00" keeps a dot as the decimal separator and
                    // exactly two decimals whatever the machine locale, so 1234.5 becomes
                    // "1234.50" before it is escaped for the query.
                    var stringPrice = rangeUpdateDTO.Price.ToString("0.00", CultureInfo.InvariantCulture);
                    url = $"{_hotelRunnerService.GenerateRequestURL(ApiEndpoints.UpdateRoomsDateRangeComponent, token, id)}&rate_code={rangeUpdateDTO.RateCode}" +
                                                                                                                   $"&start_date={rangeUpdateDTO.StartDate:yyyy-MM-dd}" +
                                                                                                                   $"&end_date={rangeUpdateDTO.EndDate:yyyy-MM-dd}" +
                                                                                                                   $"&price={Uri.EscapeDataString(stringPrice)}";
                }

                // The call is awaited so that any exception is caught below; the returned status
                // is not checked.
                HttpResponseMessage response = await _rateLimitService.ExecuteAsync(async () =>
                {
                    using StringContent content = new StringContent(string.Empty, Encoding.UTF8, "application/json");
                    return await client.PutAsync(url, content).ConfigureAwait(false);
                });
            }
            catch (JsonSerializationException) { /* Ignored */ }
            catch (JsonReaderException) { /* Ignored */ }
            catch (Exception) { /* All Other */ }
        }

        /// <summary>
        /// Pushes prices only for active locations of the current user that have IsHRActive set and
        /// an HRId equal to propertyId. Equals is called on propertyId, so it must not be null.
        /// Grouping by that single HRId gives at most one group, which is handled by
        /// SendPricesData.
        /// </summary>
        public async Task SynchronizePrices(string propertyId)
        {
            var locations = await _container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();
            var keysAndValuesLocations = locations.Where(l => l.IsHRActive && propertyId.Equals(l.HRId)).GroupBy(location => location.HRId).ToDictionary(group => group.Key, group => group.ToList());

            foreach (var pair in keysAndValuesLocations)
            {
                await SendPricesData(pair);
            }
        }

        /// <summary>
        /// Entry point for availability pushes. With a null or empty propertyId, every active
        /// location with IsHRActive and a non-empty HRId is grouped by HRId; otherwise only the
        /// matching id is used. Groups are processed one at a time, each awaited before the next.
        /// </summary>
        public async Task SendSynchronizationData(bool isAnualUpdate = false, string propertyId = null)
        {
            var locations = await _container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();
            var locationsByHrId = string.IsNullOrEmpty(propertyId)
                                  ? locations.Where(l => l.IsHRActive && !string.IsNullOrEmpty(l.HRId)).GroupBy(location => location.HRId).ToDictionary(group => group.Key, group => group.ToList())
                                  : locations.Where(l => l.IsHRActive && propertyId.Equals(l.HRId)).GroupBy(location => location.HRId).ToDictionary(group => group.Key, group => group.ToList());

            foreach (var pair in locationsByHrId)
            {
                var hrId = pair.Key;
                if (string.IsNullOrEmpty(hrId))
                    continue;

                // The wait happens before any file or network work, so two runs never read and
                // rewrite the same id's saved state at once; the release in finally runs on
                // success and on failure.
                var semaphore = _semaphoreByHrId.GetOrAdd(hrId, _ => new SemaphoreSlim(1, 1));

                await semaphore.WaitAsync();
                try
                {
                    if (isAnualUpdate)
                    {
                        // Dropping this id's saved state means the daily pass below finds no
                        // previous state and sends every day, not just the changed ones.
                        RemoveHrIdFromFile(hrId);
                    }

                    // The annual year-long push finishes before the daily per-day pass starts, so
                    // the per-day updates are always sent after the range updates.
                    var updateAnualAvailabilityTask = isAnualUpdate ? SendAnualRoomsQuantities(pair) : Task.CompletedTask;
                    await Task.WhenAll(updateAnualAvailabilityTask);

                    //for cutting by dates and quantities
                    var dailyUpdateTask = SendRoomTypesSyncByQuantitiesAndDatesData(pair);
                    await Task.WhenAll(dailyUpdateTask);
                }
                catch
                {
                    // A failure for one id, from either the annual push or the daily pass, is
                    // dropped; after finally releases the semaphore, the loop moves on to the next
                    // id.
                    continue;
                }
                finally
                {
                    semaphore.Release();
                }
            }
        }

        /// <summary>
        /// Sends one year-long range per mapped inventory code. Its availability is the total
        /// number of rooms of the mapped local room type across the group's locations.
        /// </summary>
        private async Task SendAnualRoomsQuantities(KeyValuePair<string, List<ILocation>> pair)
        {
            // Duplicate room codes and inventory codes are removed before building the dictionary.
            var keysAndValuesRoomIds = RoomService.GetAllAvailabilityUpdatableRoomsByPropertyId(pair.Key).ToList().DistinctBy(r => r.RoomCode).DistinctBy(r => r.InventoryCode).ToDictionary(r => r.InventoryCode.ToString(), r => r.LocalRoomId.ToString());

            // A property with no availability-updatable mappings sends nothing.
            if (!keysAndValuesRoomIds.Any()) { return; }

            // Only the first location's token is used for the whole group.
            string token = pair.Value?.FirstOrDefault()?.Token;
            string id = pair.Key;

            // Keys of the dictionary are inventory codes, which become the room_code query value
            // in UpdateRoomsRangeAsync.
            var roomList = await GenerateDateRangeUpdateDTOs(keysAndValuesRoomIds, pair.Value);

            foreach (var room in roomList)
            {
                // Sent one at a time; the outcome of each call is not checked.
                await UpdateRoomsRangeAsync(room, token, id, true);
            }
        }

        /// <summary>
        /// Sends price ranges for every price-updatable mapping of the property, one request per
        /// pricelist period that matches.
        /// </summary>
        private async Task SendPricesData(KeyValuePair<string, List<ILocation>> pair)
        {
            var keysAndValuesRoomMappings = RoomService.GetAllPriceUpdatebleRooms(pair.Key).ToList();

            if (keysAndValuesRoomMappings != null && !keysAndValuesRoomMappings.Any()) { return; }

            string id = pair.Key;

            string token = pair.Value?.FirstOrDefault()?.Token;

            // A missing token or id stops before any pricelist lookup.
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(id)) { return; }

            // RoomService was accessed above, so _roomService is already set when
            // GeneratePricesUpdateDTOs reads it directly.
            var roomList = await GeneratePricesUpdateDTOs(keysAndValuesRoomMappings);

            foreach (var room in roomList)
            {
                await UpdateRoomsRangeAsync(room, token, id, false);
            }
        }

        /// <summary>
        /// Daily availability sync for one HRId. It builds per-day remaining counts, merges them
        /// with the saved state, keeps only the days that changed, sends them in chunks and saves
        /// the merged state if every chunk succeeded.
        /// </summary>
        private async Task SendRoomTypesSyncByQuantitiesAndDatesData(KeyValuePair<string, List<ILocation>> pair)
        {
            var availableRooms = RoomService.GetAllAvailabilityUpdatableRoomsByPropertyId(pair.Key).ToList();

            //first remove duplicates
            var distictedRooms = availableRooms.DistinctBy(r => r.RoomCode).DistinctBy(r => r.InventoryCode);

            // Key is the remote inventory code as text and value the local room id; making both
            // distinct first keeps ToDictionary from throwing on a duplicate key.
            var roomMappings = distictedRooms.ToDictionary(r => r.InventoryCode.ToString(), r => r.LocalRoomId.ToString());
            // If any mapping's inventory code renders as "0", the whole sync for this id stops
            // before any database or network work.
            if (roomMappings.Keys.Contains("0")) { return; }

            string id = pair.Key;
            string token = pair.Value?.FirstOrDefault()?.Token;

            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(id)) { return; }

            // Full-count year ranges per inventory code; here they only supply the availability to
            // restore for days that have dropped out of the new data.
            var dateRangeUpdateDTOs = await GenerateDateRangeUpdateDTOs(roomMappings, pair.Value);
            // Remaining counts per local room type, only for days that have reservations or
            // blocks.
            var defaultRooms = await GetSpecificSyncronizationData(pair.Value);

            // Expands those counts into per-day entries grouped by inventory code; inventory codes
            // with no counted days are absent.
            var roomsUpdateDTOData = ConvertToRoomsUpdateDTO(defaultRooms, distictedRooms);

            // An unreadable or missing file gives an empty object, so the id is treated as having
            // no saved state.
            var fileData = LoadData() ?? new JObject();
            // The saved file holds, per HRId, a "data" property whose value is the previous merged
            // RoomsUpdateDTO serialized as a JSON string, so it is read with ToString and
            // deserialized a second time.
            var roomsUpdateDTO = fileData.ContainsKey(pair.Key) ? JsonConvert.DeserializeObject<RoomsUpdateDTO>(fileData[pair.Key]["data"].ToString()) : new RoomsUpdateDTO();

            // Collects only the days whose availability differs from the saved state; only these
            // are sent.
            var newRoomsUpdateDTO = new RoomsUpdateDTO
            {
                Rooms = new List<RoomUpdate>()
            };

            // Merge step: days known from the previous run but missing now, because their
            // reservations or blocks are gone, are put back at the room's full count so the remote
            // side is reset for them.
            if (roomsUpdateDTO != null && roomsUpdateDTO.Rooms != null)
            {
                foreach (var oldRoom in roomsUpdateDTO.Rooms)
                {
                    var roomInNewRooms = roomsUpdateDTOData.Rooms.FirstOrDefault(r => r.InventoryCode == oldRoom.InventoryCode);
                    // The full room count from the range DTO whose RoomCode equals this inventory
                    // code. It is null when the code maps to no local room type that has rooms,
                    // and then nothing is restored.
                    var availability = dateRangeUpdateDTOs?.FirstOrDefault(g => g.RoomCode == oldRoom?.InventoryCode)?.Availability;
                    // Example: the saved state had inventory code "A" with two days at "3", the
                    // new data has no "A", and the full count is "5"; "A" is added back with both
                    // days at "5".
                    if (roomInNewRooms == null && !string.IsNullOrEmpty(availability))
                    {
                        roomsUpdateDTOData.Rooms.Add(new RoomUpdate()
                        {
                            InventoryCode = oldRoom.InventoryCode,
                            ChannelCodes = oldRoom.ChannelCodes,
                            Dates = oldRoom.Dates.Select(d => new DateAvailability
                            {
                                Date = d.Date,
                                Availability = availability
                            }).ToList()
                        });
                    }
                    else if(roomInNewRooms != null)
                    {
                        // For a room present in both, only days missing from the new data are
                        // added at the full count; days already present keep their newly computed
                        // value.
                        foreach(var oldDate in oldRoom.Dates)
                        {
                            if (!roomInNewRooms.Dates.Any(d => d.Date == oldDate.Date) && !string.IsNullOrEmpty(availability))
                            {
                                roomInNewRooms.Dates.Add(new DateAvailability
                                {
                                    Date = oldDate.Date,
                                    Availability = availability
                                });
                            }
                        }
                    }
                }
            }

            // Diff step: each day in the merged data is compared with the same inventory code and
            // date in the saved state.
            foreach (var newRoom in roomsUpdateDTOData.Rooms)
            {
                var datesForUpdate = new List<DateAvailability>();

                //find the same room from the old rooms update dto
                var sameRoomInOldRooms = roomsUpdateDTO?.Rooms?.FirstOrDefault(r => r.InventoryCode == newRoom.InventoryCode);

                // find the diff dates
                foreach (var newDate in newRoom.Dates)
                {
                    // Null when the day wasn't in the saved state, and null never equals a set
                    // availability, so new days are always sent. With no saved state at all, as on
                    // a first run or after RemoveHrIdFromFile, every day is sent.
                    var availability = sameRoomInOldRooms?.Dates?.FirstOrDefault(d => d.Date == newDate.Date)?.Availability;
                    // Compared as strings: saved "3" and new "5" sends the day, while saved "5"
                    // and new "5" skips it.
                    if (availability != newDate?.Availability)
                    {
                        datesForUpdate.Add(newDate);
                    }
                }

                // Rooms with no changed days are left out of the payload.
                if (datesForUpdate.Any())
                {
                    newRoomsUpdateDTO.Rooms.Add(new RoomUpdate
                    {
                        InventoryCode = newRoom.InventoryCode,
                        ChannelCodes = newRoom.ChannelCodes,
                        Dates = datesForUpdate
                    });
                }
            }

            if (newRoomsUpdateDTO != null)
            {
                // No changed days means no requests, and the file keeps its current content.
                if (newRoomsUpdateDTO.Rooms?.Any() == false) { return; }
                var syncTasks = ProcessRooms(newRoomsUpdateDTO.Rooms);
                var allRoomsUpdated = true;

                foreach (var data in syncTasks)
                {
                    // Chunks go out one after another; a failed chunk doesn't stop later chunks,
                    // but it does block the save below.
                    var isUpdated = await UpdateIRoomsDailyAsync(data, token, id, pair.Key);
                    if (!isUpdated)
                    {
                        allRoomsUpdated = false;
                    }
                }

                // The file stores the full merged state from this run, so the next comparison sees
                // every known day as the last sent state.
                if (allRoomsUpdated)
                {
                    // What gets saved is the full merged state, not just the changed days, stored
                    // as a string token to match how it is read back.
                    var currentData = JsonConvert.SerializeObject(roomsUpdateDTOData, Formatting.Indented);
                    if (fileData.ContainsKey(pair.Key))
                    {
                        fileData[pair.Key]["data"] = JToken.FromObject(currentData);
                    }
                    else
                    {
                        fileData[pair.Key] = new JObject { ["data"] = JToken.FromObject(currentData) };
                    }

                    // Rewrites the whole file, keeping the other ids' entries loaded earlier. When
                    // a chunk failed nothing is written, so the next run compares against the
                    // older state and resends those days.
                    File.WriteAllText(filePath, fileData.ToString(Formatting.Indented));
                }
            }
        }

        /// <summary>
        /// Splits room updates into JSON payloads by cutting the combined date list into
        /// consecutive chunks of 80. Dates are gathered room by room, so one room's dates can span
        /// two payloads. Each payload lists, per inventory code, that room's dates found in the
        /// chunk, with the channel codes of the first room that has the code. Example: 170 dates
        /// give ceil(170 / 80) = 3 payloads of 80, 80 and 10 dates; empty input gives an empty
        /// list.
        /// </summary>
        public List<string> ProcessRooms(List<RoomUpdate> rooms)
        {
            var allDates = new List<DateAvailability>();
            var roomsDict = new Dictionary<string, List<DateAvailability>>();

            foreach (var room in rooms)
            {
                foreach (var date in room.Dates)
                {
                    allDates.Add(date);
                    // Rooms that share an inventory code are collected under one key.
                    if (!roomsDict.ContainsKey(room.InventoryCode))
                    {
                        roomsDict[room.InventoryCode] = new List<DateAvailability>();
                    }
                    roomsDict[room.InventoryCode].Add(date);
                }
            }

            int chunkSize = 80;
            // Floating-point division so a partial last chunk still counts as a chunk.
            int totalChunks = (int)Math.Ceiling(allDates.Count / (double)chunkSize);

            List<string> availabilityUpdatesList = new List<string>();

            for (int i = 0; i < totalChunks; i++)
            {
                var chunkedDates = allDates.Skip(i * chunkSize).Take(chunkSize).ToList();
                var chunkedRooms = new List<RoomUpdate>();

                foreach (var invCode in roomsDict.Keys)
                {
                    var roomDatesInChunk = roomsDict[invCode].Where(d => chunkedDates.Contains(d)).ToList();
                    if (roomDatesInChunk.Count > 0)
                    {
                        chunkedRooms.Add(new RoomUpdate
                        {
                            InventoryCode = invCode,
                            ChannelCodes = rooms.First(r => r.InventoryCode == invCode).ChannelCodes,
                            Dates = roomDatesInChunk
                        });
                    }
                }

                var data = JsonConvert.SerializeObject(new RoomsUpdateDTO
                {
                    Rooms = chunkedRooms
                }, Formatting.Indented);

                availabilityUpdatesList.Add(data);
            }

            return availabilityUpdatesList;
        }


        /// <summary>
        /// Reads the remote room list and copies each room into an IRoomTypeMapping resolved from
        /// the container, tagged with id as PropertyId. Returns null, not an empty list, when the
        /// remote call failed or listed no rooms, so callers must handle null.
        /// </summary>
        public async Task<List<IRoomTypeMapping>> GetSyncronizationData(string token, string id)
        {
            List<IRoomTypeMapping> results = new List<IRoomTypeMapping>();

            var roomsResponse = await GetRoomListAsync(token, id).ConfigureAwait(false);

            if (roomsResponse == null || roomsResponse?.Rooms == null || roomsResponse != null && roomsResponse?.Rooms?.Count() == 0)
                return null;

            foreach (var room in roomsResponse.Rooms)
            {
                var roomMapping = _container.Resolve<IRoomTypeMapping>();
                roomMapping.ExternalRoomId = room.Id;
                roomMapping.InventoryCode = room.InvCode;
                roomMapping.AvailabilityGroup = room.AvailabilityGroup;
                roomMapping.RoomCode = room.Code;
                roomMapping.RoomName = room.Name;
                roomMapping.RoomDescription = room.Description;
                roomMapping.IsMaster = room.IsMaster;
                roomMapping.IsAvailabilityUpdatable = room.AvailabilityUpdate;
                roomMapping.IsPriceUpdatable = room.PriceUpdate;
                roomMapping.IsRestrictionsUpdatable = room.RestrictionsUpdate;
                roomMapping.ExternalRatePlanId = room.RatePlanId;
                roomMapping.RateCode = room.RateCode;
                roomMapping.RatePlanName = room.RatePlanName;
                roomMapping.PropertyId = id;

                results.Add(roomMapping);
            }

            return results;
        }

        /// <summary>
        /// Default quantity per local room type: the number of rooms of that type in the given
        /// locations, as an open range from now to one year ahead. BuildDTOObjects subtracts each
        /// day's usage from these values.
        /// </summary>
        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> GetDefaultSyncronizationData(List<ILocation> locations)
        {
            var locationMainObjectIds = locations.Select(l => l.MainObjectId);

            List<RoomTypeQuantityByDateSyncronizationDTO> roomTypeQuantities = new List<RoomTypeQuantityByDateSyncronizationDTO>();

            // All rooms are loaded and then filtered by location in memory.
            var rooms = await _container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync(CancellationToken.None);

            // generate additional nominals based on rooms
            roomTypeQuantities.AddRange(GenerateAdditionalRoomTypesData(rooms.Where(p => locationMainObjectIds.Contains(p.Location.MainObjectId))));

            return roomTypeQuantities;
        }

        /// <summary>
        /// Loads every room and every operation from today's date onward, then builds per-day
        /// remaining counts for the group's locations.
        /// </summary>
        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> GetSpecificSyncronizationData(List<ILocation> locations)
        {
            List<RoomTypeQuantityByDateSyncronizationDTO> roomTypeQuantities = new List<RoomTypeQuantityByDateSyncronizationDTO>();

            var rooms = await _container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync(CancellationToken.None);

            var blockingOperations = await _container.Resolve<IOperationsDatabaseService>().GetAllOperationsAsync(DateTime.Now.Date, DateTime.MaxValue, CancellationToken.None);

            roomTypeQuantities.AddRange(await GenerateAdditionalRoomTypesData(blockingOperations, rooms, locations));

            return roomTypeQuantities;
        }


        /// <summary>
        /// Selects reservation details that occupy a room in the given locations. These are
        /// operations not in the BookingSent, Closed or Deleted state, with active account details
        /// whose item is a reserve item.
        /// </summary>
        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> GenerateAdditionalRoomTypesData(IEnumerable<IOperation> operations, IEnumerable<IRoom> rooms, List<ILocation> locations)
        {
            var locationMainObjectIds = locations.Select(l => l.MainObjectId);

            var distinctDetails = new List<IOperationAccountDetail>();

            foreach (var detail in operations.Where(p => p.State.Identifier != (ushort)OperationStateType.BookingSent && p.State.Identifier != (ushort)OperationStateType.Closed && p.State.Identifier != (ushort)OperationStateType.Deleted).SelectMany(p => p.Accounts).SelectMany(pint => pint.AccountDetails).Where(p => p.Status.Identifier == (ushort)RecordStatus.Active && p.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.ReserveItem).ToList().Where(p => locationMainObjectIds.Contains((p.OperationItem as IRoom).Location.MainObjectId)))
            {
                // Keeps one detail per operation per calendar day, so several active details of
                // one operation on the same day count as one occupied room. Two details of one
                // operation on the same day give one entry; on two different days they give two.
                if (!distinctDetails.Any(p => p.OperationAccount.Operation.MainObjectId == detail.OperationAccount.Operation.MainObjectId && p.Date.Date == detail.Date.Date))
                {
                    distinctDetails.Add(detail);
                }
            }

            return await BuildDTOObjects(distinctDetails, rooms, locations);
        }

        /// <summary>
        /// Builds the remaining counts per local room type and day. The first pass covers room
        /// types that have reservation details and counts both reservations and blocks. The second
        /// pass covers other room types with a default quantity and counts blocks only. Consecutive
        /// days with equal usage are merged into one range.
        /// </summary>
        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> BuildDTOObjects(IEnumerable<IOperationAccountDetail> locationDistinctDetails, IEnumerable<IRoom> rooms, List<ILocation> locations)
        {
            var locationMainObjectIds = locations.Select(l => l.MainObjectId).ToList();

            var defaultQuantities = await GetDefaultSyncronizationData(locations);

            List<RoomTypeQuantityByDateSyncronizationDTO> blockOperationList = new List<RoomTypeQuantityByDateSyncronizationDTO>();

            Dictionary<DateTime, int> quantities = new Dictionary<DateTime, int>();

            // The room type of each detail's room, distinct; each is then mapped to its context
            // room type through GetContextRoom.
            var roomTypes = locationDistinctDetails.Select(p => rooms.FirstOrDefault(pint => pint.Equals(p.OperationItem))).Select(p => p.ServiceAndItem.RoomTypeSchema.RoomExtendedType).Distinct().ToList();

            List<IRoomExtendedType> contextRoomsTypes = new List<IRoomExtendedType>();

            var roomService = _container.Resolve<IRoomExtendedTypeDatabaseService>();

            var roomsService = _container.Resolve<IRoomsDatabaseService>();

            foreach (var roomType in roomTypes)
            {
                contextRoomsTypes.Add(roomService.GetContextRoom(roomType));
            }

            // Loaded once; blockingOperations is a working copy from which blocks already counted
            // in the first pass are removed before the second pass.
            var allBlockingOperations = await _container.Resolve<IOperationsDatabaseService>().GetBlockingOperationsAsync();

            var blockingOperations = allBlockingOperations.ToList();

            if (roomTypes != null && roomTypes.Any())
            {
                foreach (var roomType in contextRoomsTypes)
                {
                    // One dictionary is reused for every room type, so it is cleared to keep
                    // counts from carrying over.
                    quantities.Clear();

                    //for the real rooms
                    var filteresDetails = locationDistinctDetails.Select(p => new { Detail = p, Room = rooms.FirstOrDefault(pint => pint.Equals(p.OperationItem)) }).Where(p => p.Room.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomType.Identifier);

                    // Each deduplicated reservation detail adds one to its own day.
                    foreach (var detail in filteresDetails)
                    {
                        if (quantities.ContainsKey(detail.Detail.Date.Date))
                        {
                            quantities[detail.Detail.Date.Date] = quantities[detail.Detail.Date.Date] + 1;
                        }
                        else
                        {
                            quantities.Add(detail.Detail.Date.Date, 1);

                        }
                    }

                    //for operation blocked by rooms

                    var filteresBlockingOperations = allBlockingOperations.Where(p => p.OperationItem.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomType.Identifier && p.State.Identifier != (ushort)OperationStateType.Deleted && p.State.Identifier != (ushort)OperationStateType.Closed).Where(p => locationMainObjectIds.Contains(((p as IOperation).OperationItem as IRoom)?.Location?.MainObjectId ?? 0)).ToList();

                    var contextBlockingOperations = new List<IBlockingOperation>();

                    // A block is kept only if the room's current record still has this room type,
                    // so a block on a room whose type changed isn't counted under the old type.
                    foreach (var operation in filteresBlockingOperations)
                    {
                        var room = await roomsService.GetCurrentRoomAsync((operation as IOperation).OperationItem as IRoom);
                        if (room != null && room.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomType.Identifier)
                        {
                            contextBlockingOperations.Add(operation);
                        }
                    }

                    foreach (var blockOperation in contextBlockingOperations)
                    {
                        var date = DateTime.Now.Date;

                        // Counting starts today, or at the block's FromDate when that is later.
                        if (((IOperation)blockOperation).FromDate.Date > DateTime.Now.Date)
                        {
                            date = ((IOperation)blockOperation).FromDate.Date;
                        }

                        // Counts days from the start up to, but not including, the block's ToDate,
                        // and never reaches one year from today. Example: a block from yesterday
                        // to three days ahead counts today, tomorrow and the day after.
                        while (date < DateTime.Now.AddYears(1).Date && date < ((IOperation)blockOperation).ToDate.Date)
                        {
                            if (quantities.ContainsKey(date))
                            {
                                quantities[date] = quantities[date] + 1;
                            }
                            else
                            {
                                quantities.Add(date, 1);
                            }

                            date = date.AddDays(1);
                        }
                    }

                    //after finalized compute the quantities per day 
                    // go trough the quantities dict and find the last available quantity

                    blockingOperations.RemoveAll(p => filteresBlockingOperations.Contains(p));

                    // Days are walked in order and merged into runs. Example with 5 rooms: usage
                    // 2, 2 and 1 on three consecutive days gives one entry covering the first two
                    // days with quantity 3, then an entry for the third day with quantity 4.
                    foreach (var date in quantities.Keys.OrderBy(p => p))
                    {
                        // When no entry of this type ends on the day before, a new single-day
                        // entry starts with the default quantity minus that day's usage.
                        if (!blockOperationList.Any(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == (int)roomType.Identifier))
                        {
                            var defaultQuantity = defaultQuantities.SingleOrDefault(p => p.RoomTypeId == (int)roomType.Identifier);
                            blockOperationList.Add(new RoomTypeQuantityByDateSyncronizationDTO
                            {
                                FromDate = date,
                                ToDate = date,
                                IsOpened = true,
                                RoomTypeId = (int)roomType.Identifier,
                                Quantity = defaultQuantity.Quantity - quantities[date]
                            });
                        }
                        else
                        {
                            if (blockOperationList.Any(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == (int)roomType.Identifier))
                            {
                                // Equal usage on the previous day means an equal remaining
                                // quantity, so the current run is extended to cover this day.
                                if (quantities.ContainsKey(date.AddDays(-1)) && quantities[date.AddDays(-1)] == quantities[date])
                                {
                                    // Last picks the most recent entry of this type that ends on
                                    // the previous day.
                                    blockOperationList.Last(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == (int)roomType.Identifier).ToDate = date;
                                }
                                else
                                {
                                    var defaultQuantity = defaultQuantities.SingleOrDefault(p => p.RoomTypeId == (int)roomType.Identifier);
                                    blockOperationList.Add(new RoomTypeQuantityByDateSyncronizationDTO
                                    {
                                        FromDate = date,
                                        ToDate = date,
                                        IsOpened = true,
                                        RoomTypeId = (int)roomType.Identifier,
                                        Quantity = defaultQuantity.Quantity - quantities[date]
                                    });
                                }
                            }
                        }
                    }
                }
            }

            quantities.Clear();

            // Second pass: room types that have a default quantity but were not handled in the
            // first pass.
            foreach (var roomTypeId in defaultQuantities.Select(p => p.RoomTypeId))
            {
                if (contextRoomsTypes.Any(p => (int)p.Identifier == roomTypeId))
                    continue;

                quantities.Clear();

                //for operation blocked by rooms

                var filteresBlockingOperations = blockingOperations.Where(p => (int)p.OperationItem.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomTypeId && p.State.Identifier != (ushort)OperationStateType.Deleted && p.State.Identifier != (ushort)OperationStateType.Closed).Where(p => locationMainObjectIds.Contains(((p as IOperation).OperationItem as IRoom)?.Location?.MainObjectId ?? 0)).ToList();

                var contextBlockingOperations = new List<IBlockingOperation>();

                foreach (var operation in filteresBlockingOperations)
                {
                    var room = await roomsService.GetCurrentRoomAsync((operation as IOperation).OperationItem as IRoom);
                    if (room != null && (int)room.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomTypeId)
                    {
                        contextBlockingOperations.Add(operation);
                    }
                }

                foreach (var blockOperation in contextBlockingOperations)
                {
                    var date = DateTime.Now.Date;

                    if (((IOperation)blockOperation).FromDate.Date > DateTime.Now.Date)
                    {
                        date = ((IOperation)blockOperation).FromDate.Date;
                    }

                    // Unlike the first pass, this loop includes the block's ToDate itself. A block
                    // from tomorrow to three days ahead counts tomorrow and the two days after it.
                    while (date < DateTime.Now.AddYears(1).Date && date <= ((IOperation)blockOperation).ToDate.Date)
                    {
                        if (quantities.ContainsKey(date))
                        {
                            quantities[date] = quantities[date] + 1;
                        }
                        else
                        {
                            quantities.Add(date, 1);
                        }

                        date = date.AddDays(1);
                    }
                }

                //after finalized compute the quantities per day 
                // go trough the quantities dict and find the last available quantity

                blockingOperations.RemoveAll(p => filteresBlockingOperations.Contains(p));

                // Same run-merging as in the first pass, keyed by roomTypeId.
                foreach (var date2 in quantities.Keys.OrderBy(p => p))
                {
                    if (!blockOperationList.Any(p => p.ToDate == date2.AddDays(-1) && p.RoomTypeId == roomTypeId))
                    {
                        var defaultQuantity = defaultQuantities.SingleOrDefault(p => p.RoomTypeId == roomTypeId);
                        blockOperationList.Add(new RoomTypeQuantityByDateSyncronizationDTO
                        {
                            FromDate = date2,
                            ToDate = date2,
                            IsOpened = true,
                            RoomTypeId = roomTypeId,
                            Quantity = defaultQuantity.Quantity - quantities[date2]
                        });
                    }
                    else
                    {
                        if (blockOperationList.Any(p => p.ToDate == date2.AddDays(-1) && p.RoomTypeId == roomTypeId))
                        {
                            if (quantities.ContainsKey(date2.AddDays(-1)) && quantities[date2.AddDays(-1)] == quantities[date2])
                            {
                                blockOperationList.Last(p => p.ToDate == date2.AddDays(-1) && p.RoomTypeId == roomTypeId).ToDate = date2;
                            }
                            else
                            {
                                var defaultQuantity = defaultQuantities.SingleOrDefault(p => p.RoomTypeId == roomTypeId);
                                blockOperationList.Add(new RoomTypeQuantityByDateSyncronizationDTO
                                {
                                    FromDate = date2,
                                    ToDate = date2,
                                    IsOpened = true,
                                    RoomTypeId = roomTypeId,
                                    Quantity = defaultQuantity.Quantity - quantities[date2]
                                });
                            }
                        }
                    }
                }
            }

            // A run covering one day is expressed through Date with FromDate and ToDate cleared,
            // which is how ConvertToRoomsUpdateDTO tells single days from ranges.
            foreach (var dto in blockOperationList)
            {
                if (dto.FromDate == dto.ToDate)
                {
                    dto.Date = dto.FromDate;
                    dto.FromDate = null;
                    dto.ToDate = null;
                }

                // Usage above the room count is clamped, so 5 rooms with 7 used gives 0, not -2.
                if (dto.Quantity < 0)
                {
                    dto.Quantity = 0;
                }
            }

            return blockOperationList;
        }

        /// <summary>
        /// Evaluated lazily through yield. RoomTypeId is the room extended type's Identifier cast
        /// to int, and the quantity is the number of rooms grouped under that type object.
        /// </summary>
        private IEnumerable<RoomTypeQuantityByDateSyncronizationDTO> GenerateAdditionalRoomTypesData(IEnumerable<IRoom> rooms)
        {
            var roomTypes = rooms.GroupBy(p => p.ServiceAndItem.RoomTypeSchema.RoomExtendedType);

            foreach (var roomType in roomTypes)
            {
                yield return new RoomTypeQuantityByDateSyncronizationDTO
                {
                    RoomTypeId = (int)roomType.Key.Identifier,
                    FromDate = DateTime.Now,
                    ToDate = DateTime.Now.AddYears(1),
                    IsOpened = true,
                    IsDefaultQuantity = true,
                    Quantity = roomType.Count()
                };
            }
        }

        /// <summary>
        /// For each local room type among the group's rooms, produces one DTO per mapping whose
        /// value equals that type's RoomExtendedTypeId, carrying the room count as availability
        /// from today to one year ahead. Example: 4 rooms of a type mapped from inventory codes "A"
        /// and "B" give two DTOs, each with "4". Mappings with an empty value, or pointing to a
        /// type with no rooms, give nothing.
        /// </summary>
        private async Task<List<DateRangeUpdateDTO>> GenerateDateRangeUpdateDTOs(Dictionary<string, string> roomIds, List<ILocation> locations)
        {
            var locationMainObjectIds = locations.Select(l => l.MainObjectId).ToList();

            var rooms = await _container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync(CancellationToken.None).ConfigureAwait(false);

            var dateRangeUpdateDTOs = new List<DateRangeUpdateDTO>();

            foreach (var roomType in rooms.Where(p => locationMainObjectIds.Contains(p.Location.MainObjectId)).GroupBy(p => p.ServiceAndItem.RoomTypeSchema.RoomExtendedType))
            {
                foreach (var mappedRoom in roomIds.Where(v => !string.IsNullOrEmpty(v.Value) && v.Value == roomType.Key.RoomExtendedTypeId.ToString()))
                {
                    var dto = new DateRangeUpdateDTO
                    {
                        RoomCode = mappedRoom.Key,
                        StartDate = DateTime.Now.Date,
                        EndDate = DateTime.Now.Date.AddYears(1),
                        Availability = roomType.Count().ToString()
                    };

                    dateRangeUpdateDTOs.Add(dto);
                }
            }

            return dateRangeUpdateDTOs;
        }

        /// <summary>
        /// For each mapping, looks up the local rate plan and its pricelist. Each period that
        /// overlaps the coming year and has a detail for the mapping's local room type gives one
        /// price range, starting no earlier than today.
        /// </summary>
        private async Task<List<DateRangeUpdateDTO>> GeneratePricesUpdateDTOs(IEnumerable<IRoomTypeMapping> roomMappings)
        {
            List<DateRangeUpdateDTO> dateRangeUpdateDTOs = new List<DateRangeUpdateDTO>();
            var dict = roomMappings.ToList();

            foreach (var mapping in roomMappings)
            {
                // Reads _roomService directly; SendPricesData has already filled it through
                // RoomService.
                var localRatePlanId = _roomService.GetLocalRatePlanIdByRatePlanCode(mapping.RateCode, mapping.PropertyId);

                var pricelist = await _container.Resolve<IPricelistDatabaseService>().GetPricelistByMainId(localRatePlanId);

                if (pricelist != null)
                {
                    // Overlap test: the period ends today or later and starts before one year from
                    // today.
                    foreach (var pricelistPeriod in pricelist.PricelistPeriods.Where(pr => pr.ToDate >= DateTime.Now.Date && pr.FromDate < DateTime.Now.Date.AddYears(1)))
                    {
                        // Only the first detail matching the local room type supplies the price.
                        var pricesByRoomType = pricelistPeriod.PricelistDetails.FirstOrDefault(d => d.ServiceAndItem.RoomTypeSchema.RoomExtendedType.RoomExtendedTypeId == mapping.LocalRoomId);

                        if (pricesByRoomType != null)
                        {
                            var price = pricesByRoomType.Value;

                            // Example: a period from ten days ago to twenty days ahead is sent as
                            // today through twenty days ahead.
                            var fromDate = pricelistPeriod.FromDate.Date < DateTime.Now.Date ? DateTime.Now.Date : pricelistPeriod.FromDate.Date;

                            var dto = new DateRangeUpdateDTO
                            {
                                RateCode = mapping.RateCode,
                                Price = price,
                                StartDate = fromDate,
                                EndDate = pricelistPeriod.ToDate.Date
                            };

                            dateRangeUpdateDTOs.Add(dto);
                        }
                    }
                }
            }

            return dateRangeUpdateDTOs;
        }

        /// <summary>
        /// Converts remaining counts into one RoomUpdate per remote inventory code. Each entry goes
        /// to every mapping whose LocalRoomId equals its RoomTypeId, with dates as yyyy-MM-dd,
        /// availability as text and StopSale "1" when the quantity is 0. Channel codes are left
        /// empty.
        /// </summary>
        private RoomsUpdateDTO ConvertToRoomsUpdateDTO(IEnumerable<RoomTypeQuantityByDateSyncronizationDTO> rawData, IEnumerable<IRoomTypeMapping> roomIds)
        {
            var roomUpdates = new Dictionary<string, RoomUpdate>();

            foreach (var entry in rawData)
            {
                foreach (var room in roomIds.Where(r => r.LocalRoomId == entry.RoomTypeId))
                {
                    // One RoomUpdate per inventory code is shared by every entry that maps to it.
                    if (!roomUpdates.TryGetValue(room.InventoryCode, out var roomUpdate))
                    {
                        roomUpdate = new RoomUpdate
                        {
                            InventoryCode = room.InventoryCode,
                            ChannelCodes = new List<string>(),
                            Dates = new List<DateAvailability>()
                        };
                        roomUpdates[room.InventoryCode] = roomUpdate;
                    }

                    // Single-day entries, as shaped by BuildDTOObjects.
                    if (entry.Date != null)
                    {
                        roomUpdate.Dates.Add(new DateAvailability
                        {
                            Date = entry.Date.Value.ToString("yyyy-MM-dd"),
                            Availability = entry.Quantity.ToString(),
                            StopSale = entry.Quantity == 0 ? "1" : "0"
                        });
                    }
                    else if (entry.FromDate != null && entry.ToDate != null)
                    {
                        // Handle date ranges
                        var fromDate = DateTime.Parse(entry.FromDate.Value.ToString("yyyy-MM-dd"), CultureInfo.InvariantCulture);
                        // Formatting and then parsing drops the time of day so the loop steps
                        // whole days; a range from day 1 to day 3 adds three entries, both ends
                        // included.
                        var toDate = DateTime.Parse(entry.ToDate.Value.ToString("yyyy-MM-dd"), CultureInfo.InvariantCulture);

                        for (var date = fromDate; date <= toDate; date = date.AddDays(1))
                        {
                            roomUpdate.Dates.Add(new DateAvailability
                            {
                                Date = date.ToString("yyyy-MM-dd"),
                                Availability = entry.Quantity.ToString(),
                                StopSale = entry.Quantity == 0 ? "1" : "0"
                            });
                        }
                    }
                }
            }

            return new RoomsUpdateDTO
            {
                Rooms = roomUpdates.Values.ToList()
            };
        }

        /// <summary>
        /// A missing file, or content that fails to parse as a JSON object, gives an empty object,
        /// so callers always get a non-null value.
        /// </summary>
        private JObject LoadData()
        {
            if (!File.Exists(filePath))
            {
                return new JObject();
            }

            string json = File.ReadAllText(filePath);
            try
            {
                return JObject.Parse(json);
            }
            catch
            {
                return new JObject();
            }
        }

        /// <summary>
        /// Removes one HRId's saved state from the shared file and rewrites the file; a missing
        /// file or id leaves it untouched. The remaining entries are rewritten after passing
        /// through Dictionary&lt;string, object&gt;.
        /// </summary>
        public void RemoveHrIdFromFile(string hrId)
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            string json = File.ReadAllText(filePath);
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
                {
                    NamingStrategy = new Newtonsoft.Json.Serialization.DefaultNamingStrategy()
                }
            };

            var dataDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, settings);

            if (dataDict == null || !dataDict.ContainsKey(hrId))
            {
                return;
            }

            // Remove all entries for the specified HrId
            dataDict.Remove(hrId);


            string newJson = JsonConvert.SerializeObject(dataDict, Formatting.Indented);
            File.WriteAllText(filePath, newJson);
        }

        /// <summary>
        /// One file shared by all ids and all instances, in the application's base directory; the
        /// static readonly path is set once when the type is first used.
        /// </summary>
        private static readonly string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "synchronization.data.json");
    }
}
