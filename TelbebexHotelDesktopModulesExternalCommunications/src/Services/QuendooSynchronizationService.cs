/*
 * Pushes a hotel's setup and room-type availability to a remote service as JSON over HTTP. Active
 * locations that have an API key are grouped by that key, and each group gets its own requests to
 * an endpoint URL that the base class builds from the key. The setup path gathers room types,
 * price lists, services and packages into one mapping object per group. The availability path
 * sends, for each room type, a full-year default room count plus dated entries lowered by
 * reservations and blocking operations. In those dated entries, consecutive days with the same
 * number of holds are merged into ranges. Database services are resolved from the inherited Unity
 * container on each call, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Unity;
using Newtonsoft.Json;

using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Core.Interfaces.Services;

using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.SyncDataTransferObjects;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.RoomsAndRoomTypes;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services
{
    /// <summary>
    /// Relies on the base class for the container, the endpoint components, GenerateRequestURL and
    /// the JSON serializer settings.
    /// </summary>
    class QuendooSynchronizationService : QuendooBaseService, IQuendooSyncronizationService
    {
        public QuendooSynchronizationService(IUnityContainer container) : base(container)
        {
        }
        /// <summary>
        /// Builds the setup payload for one group of locations that share an API key, and returns a
        /// list holding exactly one DTO. Its Id and Name come from the first location, so an empty
        /// list gives Id 0 and a null Name.
        /// </summary>
        private async Task<IEnumerable<LocationSyncronizationDTO>> GetSyncConfiguration(List<ILocation> locations)
        {
            List<LocationSyncronizationDTO> syncDtoCollection = new List<LocationSyncronizationDTO>();

            IEnumerable<IRoom> rooms = await container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync(System.Threading.CancellationToken.None);
            var packages = await container.Resolve<IPackagesDatabaseService>().GetAllAsync(System.Threading.CancellationToken.None);
            var priceLists = await container.Resolve<IPricelistDatabaseService>().GetAllPricelistsAsync(System.Threading.CancellationToken.None);
            var serviceAndItems = await container.Resolve<IServiceAndItemsDatabaseService>().GetAllAsync(System.Threading.CancellationToken.None);

            // Deferred query over the locations; it is evaluated again each time a filter below
            // calls Contains on it.
            IEnumerable<int> locationMainObjectIds = locations.Select(l => l.MainObjectId);
            
            LocationSyncronizationDTO locationSyncronization = new LocationSyncronizationDTO();
            MapingDataDTO mapingData = new MapingDataDTO();
            locationSyncronization.MappingData = mapingData;
            locationSyncronization.Id = locations.FirstOrDefault()?.MainObjectId ?? 0;
            locationSyncronization.Name = locations.FirstOrDefault()?.Name;

            // Room types come only from rooms in these locations, with one item per distinct
            // RoomExtendedType object, so ten rooms of one type yield a single item.
            mapingData.RoomExtendedTypes = rooms.Where(p => locationMainObjectIds.Contains(p.Location.MainObjectId))
                .Select(p => p.ServiceAndItem.RoomTypeSchema.RoomExtendedType).Distinct().Select(p => 
                    new SyncItemDTO { Id = (int)p.Identifier, Name = p.ExtendedTypeName
                });

            // Price lists must be undeleted, belong to one of these locations, have a MainObjectId
            // and have no tour operator, so tour-operator lists are not sent.
            mapingData.PriceLists = priceLists.Where(p => !p.IsDeleted && 
                locationMainObjectIds.Contains(p.Location.MainObjectId) && p.MainObjectId != null && p.Touroperator == null)
                .Select(p => new SyncItemDTO { Id = p.MainObjectId.Value, Name = p.Name });            
            
            // Services are not filtered by location: every undeleted item of kind Service or
            // PackageService is included, keyed by ServiceAndItemId rather than MainObjectId.
            mapingData.Services = serviceAndItems.Where(p => !p.IsDeleted && 
                (p.Identifier == ServiceAndItemsType.Service || p.Identifier == ServiceAndItemsType.PackageService))
                .Select(p => new SyncItemDTO { Id = p.ServiceAndItemId, Name = p.Description });
            
            // Packages also ignore location and keep only undeleted ones that have a MainObjectId,
            // whose Value is safe to read after that check.
            mapingData.Packages = packages.Where(p => !p.IsDeleted && p.MainObjectId != null)
                .Select(p => new SyncItemDTO { Id = p.MainObjectId.Value, Name = p.Name });          
            
            syncDtoCollection.Add(locationSyncronization);

            return syncDtoCollection;
        }
     
        /// <summary>
        /// Loads the user's active locations and keeps those flagged IsActive that have a non-null
        /// ApiKey. It groups them by key so that locations sharing a key go out in one payload. The
        /// groups are sent one after another, each awaited before the next.
        /// </summary>
        public async Task SendSyncronizationData()
        {
            var locations = await container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();

            var locationsByKeys = locations.Where(l => l.IsActive && l.ApiKey != null).GroupBy(location => location.ApiKey)
                .ToDictionary(group => group.Key, group => group.ToList());

            foreach (var pair in locationsByKeys)
            {
                await SendSyncronizationData(pair);
            }
        }
        
        /// <summary>
        /// Posts the setup for one API-key group. The key picks the endpoint URL through
        /// GenerateRequestURL with the property component, and each DTO from GetSyncConfiguration
        /// is wrapped as the Property of a SyncRequestDTO.
        /// </summary>
        public async Task SendSyncronizationData(KeyValuePair<string, List<ILocation>> pair)
        {
            var requestUrL = GenerateRequestURL(PropertyPostEndPointComponent, pair.Key);

            IEnumerable<LocationSyncronizationDTO> locations = await GetSyncConfiguration(pair.Value);

            using (HttpClient client = new HttpClient())
            {
                foreach (LocationSyncronizationDTO location in locations)
                {
                    var requestDTO = new SyncRequestDTO { Property = location };

                    string jsonString = JsonConvert.SerializeObject(requestDTO, _jsonSerializerSettings);

                    StringContent content = new StringContent(jsonString);
                    // The content type is set explicitly because StringContent created from a
                    // string alone is labelled text/plain.
                    content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");

                    await client.PostAsync(requestUrL, content);
                }
            }
        }

        /// <summary>
        /// Same grouping by ApiKey as the setup sync, but each group is sent through the
        /// availability path.
        /// </summary>
        public async Task SendRoomTypesSyncByQuantitiesAndDatesData()
        {
            var locations = await container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();

            var locationsByKeys = locations.Where(l => l.IsActive && l.ApiKey != null).GroupBy(location => location.ApiKey)
                .ToDictionary(group => group.Key, group => group.ToList());

            foreach (var pair in locationsByKeys)
            {
                await SendRoomTypesSyncByQuantitiesAndDatesData(pair);
            }
        }        

        /// <summary>
        /// Posts availability for one API-key group, one request per room type, to the availability
        /// endpoint. The full-year default entries and the dated entries are combined and grouped
        /// by RoomTypeId.
        /// </summary>
        public async Task SendRoomTypesSyncByQuantitiesAndDatesData(KeyValuePair<string, List<ILocation>> pair)
        {
            var requestUrL = GenerateRequestURL(AvailabilityPostEndPointComponenet, pair.Key);
            IEnumerable<RoomTypeQuantityByDateSyncronizationDTO> data = await GetDefaultSyncronizationData(pair.Value);

            using (HttpClient client = new HttpClient())
            {
                // Union drops duplicates according to the DTO's equality, and ToList materializes
                // the combined set before grouping.
                var synchronizationValuesByRooms = (await GetSpecificSyncronizationData(pair.Value)).Union(data).ToList().GroupBy(p => p.RoomTypeId);

                foreach (var item in synchronizationValuesByRooms)
                {                    
                    // Descending quantity puts the full-year default, whose count is the room
                    // total, ahead of the dated entries. Their counts are that total minus at
                    // least one hold, floored at zero.
                    IEnumerable<RoomTypeQuantityByDateSyncronizationDTO> spesificSyncronization = item.OrderByDescending(p => p.Quantity).ToList();
                    var requestDTO = new RoomTypesQuantityValueDTO { SyncronizationQuantitiesInternal = spesificSyncronization };
                    string jsonString = JsonConvert.SerializeObject(requestDTO, _jsonSerializerSettings);

                    StringContent content = new StringContent(jsonString);
                    content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");

                    await client.PostAsync(requestUrL, content);
                }
            }
        }

        /// <summary>
        /// Produces the baseline of one entry per room type with the number of rooms in the group's
        /// locations. It is called twice per availability send, here and inside BuildDTOObjects,
        /// and each call reloads all rooms.
        /// </summary>
        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> GetDefaultSyncronizationData(List<ILocation> locations)
        {
            IEnumerable<int> locationMainObjectIds = locations.Select(l => l.MainObjectId);

            var roomTypeQuantities = new List<RoomTypeQuantityByDateSyncronizationDTO>();
            // Remaining quantity from 1 year from current date
            IEnumerable<IRoom> rooms = await container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync(System.Threading.CancellationToken.None);

            roomTypeQuantities.AddRange(GenerateAdditionalRoomTypesData(rooms.Where(p => locationMainObjectIds.Contains(p.Location.MainObjectId))));
            
            return roomTypeQuantities;
        }

        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> GetSpecificSyncronizationData(List<ILocation> locations)
        {
            var roomTypeQuantities = new List<RoomTypeQuantityByDateSyncronizationDTO>();

            IEnumerable<IRoom> rooms = await container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync(System.Threading.CancellationToken.None);
            // Loads operations from the start of today onward, with DateTime.MaxValue as an open
            // upper bound.
            IEnumerable<IOperation> operations = await container.Resolve<IOperationsDatabaseService>().GetAllOperationsAsync(
                DateTime.Now.Date, DateTime.MaxValue, System.Threading.CancellationToken.None);

            roomTypeQuantities.AddRange(await GenerateAdditionalRoomTypesData(operations, rooms, locations));

            return roomTypeQuantities;
        }

        /// <summary>
        /// Turns reservations into room holds. Operations that are not checked out, pre-reserved or
        /// owner checked-out are flattened into their account details, and only New details for
        /// reserve items are kept.
        /// </summary>
        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> GenerateAdditionalRoomTypesData(IEnumerable<IOperation> operations,
            IEnumerable<IRoom> rooms, List<ILocation> locations)
        {
            IEnumerable<int> locationMainObjectIds = locations.Select(l => l.MainObjectId);

            var operationAccountDetails = operations.Where(p => p.State.Identifier != (int)OperationStateType.CheckedOut
                && p.State.Identifier != (int)OperationStateType.PreReserve && p.State.Identifier != (int)OperationStateType.OwnerCheckout)
                .SelectMany(p => p.Accounts.SelectMany(pint => pint.AccountDetails)).Where(
                p => ((IAuditableEntity)p).Status.Identifier == StatusType.New &&
                    p.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.ReserveItem);
            // Filtered operations to be with only one room to make it simple to work with

            List<IOperationAccountDetail> locationDistinctDetails = new List<IOperationAccountDetail>();

            // The as-cast to IRoom reads the room's location from the operation item; details
            // whose room lies outside the group's locations are dropped.
            foreach (var detail in operationAccountDetails.Where(p => 
                locationMainObjectIds.Contains((p.OperationItem as IRoom).Location.MainObjectId)).ToList())
            {
                // Keeps the first detail per operation and calendar day, so each operation is one
                // hold per night. Example: an operation with two reserve-item details on the same
                // night adds one entry, not two.
                if (!locationDistinctDetails.Any(p => p.OperationAccount.Operation.MainObjectId ==
                  detail.OperationAccount.Operation.MainObjectId && p.Date.Date == detail.Date.Date))
                {
                    locationDistinctDetails.Add(detail);                
                }
            }

            return await BuildDTOObjects(locationDistinctDetails, rooms, locations);
        }

        /// <summary>
        /// Builds the dated availability entries in two passes. The first pass handles room types
        /// that have reservations, counting both reservation details and blocking operations. The
        /// second pass handles every other room type from the defaults, counting blocking
        /// operations only. Each quantity is the room total minus the holds on that date.
        /// </summary>
        private async Task<IEnumerable<RoomTypeQuantityByDateSyncronizationDTO>> BuildDTOObjects(IEnumerable<IOperationAccountDetail> locationDistinctDetails, 
            IEnumerable<IRoom> rooms, List<ILocation> locations)
        {
            IEnumerable<int> locationMainObjectIds = locations.Select(l => l.MainObjectId).ToList();
            // Per-type room totals; each dated quantity is subtracted from the entry with the same
            // RoomTypeId.
            var syncronizationQuantities = await GetDefaultSyncronizationData(locations);
            var roomTypeQuantities = new List<RoomTypeQuantityByDateSyncronizationDTO>();

            // Maps a calendar day to the number of holds for the room type being processed; it is
            // cleared before each type.
            Dictionary<DateTime, int> dateRoomHolds = new Dictionary<DateTime, int>();
            // Just for now fill all room type inventory

            var firstDetailPerRoomType = locationDistinctDetails.Select(p => rooms.FirstOrDefault(pint => pint.Equals(p.OperationItem)))
                .Select(p => p.ServiceAndItem.RoomTypeSchema.RoomExtendedType).Distinct().ToList();

            // Room types seen in the reservation details, resolved through GetContextRoom; this
            // list also marks the types that the second pass skips.
            List<IRoomExtendedType> roomExtendedTypes = new List<IRoomExtendedType>();
            var roomTypeDBService = container.Resolve<IRoomExtendedTypeDatabaseService>();
            var roomsDBService = container.Resolve<IRoomsDatabaseService>();
            
            foreach (var roomType in firstDetailPerRoomType)
            {
                roomExtendedTypes.Add(roomTypeDBService.GetContextRoom(roomType));
            }

            // blockingOperationsEdited is a separate list. Each pass removes from it the
            // operations it examined, so the second pass sees only what no earlier pass filtered.
            var blockingOperations = await container.Resolve<IOperationsDatabaseService>().GetBlockingOperationsAsync();
            List<IBlockingOperation> blockingOperationsEdited = blockingOperations.ToList();

            if (firstDetailPerRoomType != null && firstDetailPerRoomType.Any())
            {
                foreach (var roomType in roomExtendedTypes)
                {
                    dateRoomHolds.Clear();
                    
                    // Pairs each reservation detail with its room by Equals on OperationItem and
                    // keeps those of the current type; each kept detail adds one hold on its day.
                    var filteresBlockingOperations = locationDistinctDetails
                        .Select(p => new { 
                            detail = p, 
                            Room = rooms.FirstOrDefault(pint => pint.Equals(p.OperationItem)) 
                        })
                        .Where(p => p.Room.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomType.Identifier);                    

                    foreach (var item in filteresBlockingOperations)
                    {
                        if (dateRoomHolds.ContainsKey(item.detail.Date.Date))
                        {
                            dateRoomHolds[item.detail.Date.Date]++;
                        }
                        else
                        {
                            dateRoomHolds.Add(item.detail.Date.Date, 1);
                        }
                    }

                    // Selects blocking operations of this type in the group's locations that are
                    // not checked out or owner checked-out; an item that is not a room falls back
                    // to MainObjectId 0.
                    var filteredBlockOperations = blockingOperations.Where(p => 
                    p.OperationItem.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomType.Identifier 
                    && p.State.Identifier != (int)OperationStateType.CheckedOut 
                    && p.State.Identifier != (int)OperationStateType.OwnerCheckout)
                    .Where(p => locationMainObjectIds.Contains((p.OperationItem as IRoom)?.Location?.MainObjectId ?? 0))
                    .ToList();

                    foreach (var item in filteredBlockOperations)
                    {
                        // Checks the type again against the room's current record, so a block
                        // counts only if the room is of this type now.
                        var currentRoom = await roomsDBService.GetCurrentRoomAsync(item.OperationItem as IRoom);

                        if (currentRoom != null && currentRoom.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomType.Identifier)
                        {
                            // Each block adds one hold per day, from the later of today and its
                            // FromDate, for under a year ahead. Example: today is the 1st and the
                            // block runs to noon on the 3rd; the 1st, 2nd and 3rd are held,
                            // because midnight of the 3rd is before noon.
                            DateTime date = DateTime.Now.Date;

                            if (item.FromDate.Date > DateTime.Now.Date)
                            {
                                date = item.FromDate.Date;
                            }

                            for (; date < DateTime.Now.Date.AddYears(1) && date <= item.ToDate; date = date.AddDays(1))
                            {
                                if (dateRoomHolds.ContainsKey(date))
                                {
                                    dateRoomHolds[date]++;
                                }
                                else
                                {
                                    dateRoomHolds.Add(date, 1);
                                }
                            }
                        }
                    }

                    // Removes every operation filtered for this type, including those whose
                    // current room did not match.
                    blockingOperationsEdited.RemoveAll(p => filteredBlockOperations.Contains(p));

                    // Walks the held days in order and turns them into ranges. A day extends the
                    // entry of this type that ends the day before only if both days have the same
                    // hold count; otherwise it starts a new entry. Example: 5 rooms, 2 holds on
                    // the 1st and 2nd, 1 on the 3rd and 1 on the 5th give the 1st–2nd at 3, the
                    // 3rd at 4 and the 5th at 4. The 4th gets no entry.
                    foreach (var date in dateRoomHolds.Keys.OrderBy(p => p))
                    {
                        if (!roomTypeQuantities.Any(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == roomType.Identifier))
                        {
                            var syncroinzationRoomType = syncronizationQuantities.SingleOrDefault(p => p.RoomTypeId == roomType.Identifier);

                            roomTypeQuantities.Add(new RoomTypeQuantityByDateSyncronizationDTO {
                                FromDate = date, ToDate = date, IsOpened = true, RoomTypeId = (int)roomType.Identifier,
                                Quantity = syncroinzationRoomType.Quantity - dateRoomHolds[date]
                            });
                        } else
                        {
                            if (roomTypeQuantities.Any(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == roomType.Identifier))
                            {
                                // Equal hold counts mean equal quantities, so moving ToDate
                                // forward keeps the range's quantity correct.
                                if (dateRoomHolds.ContainsKey(date.AddDays(-1)) && (dateRoomHolds[date.AddDays(-1)] == dateRoomHolds[date]))
                                {

                                    roomTypeQuantities.Last(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == roomType.Identifier).ToDate = date;
                                }
                                else
                                {
                                    var syncroinzationRoomType = syncronizationQuantities.SingleOrDefault(p 
                                        => p.RoomTypeId == roomType.Identifier);

                                    roomTypeQuantities.Add(new RoomTypeQuantityByDateSyncronizationDTO
                                    {
                                        FromDate = date,
                                        ToDate = date,
                                        IsOpened = true,
                                        RoomTypeId = (int)roomType.Identifier,
                                        Quantity = syncroinzationRoomType.Quantity - dateRoomHolds[date]
                                    });
                                }
                            }
                        }                            
                    }             
                }
            }

           // Second pass: for each room type in the defaults that the first pass did not handle,
           // holds come only from the blocking operations left in blockingOperationsEdited, using
           // the same per-day rules.
           dateRoomHolds.Clear();

            foreach (var roomExtendedIdentifier in syncronizationQuantities.Select(p => p.RoomTypeId))
            {
                // Skip rooms that have inventory being set locally
                if (roomExtendedTypes.Any(p => (int)p.Identifier == roomExtendedIdentifier))
                {
                    continue;
                }

                dateRoomHolds.Clear();

                // Just for now fill all room type inventory
                var filteredBlockOperations = blockingOperationsEdited
                    .Where(p => p.OperationItem.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomExtendedIdentifier
                    && p.State.Identifier != (int)OperationStateType.CheckedOut
                    && p.State.Identifier != (int)OperationStateType.OwnerCheckout)
                    .Where(p => locationMainObjectIds.Contains((p.OperationItem as IRoom)?.Location?.MainObjectId ?? 0))
                    .ToList();

                foreach (var item in filteredBlockOperations)
                {
                    var currentRoom = await roomsDBService.GetCurrentRoomAsync(item.OperationItem as IRoom);

                    if (currentRoom != null && (int)currentRoom.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomExtendedIdentifier)
                    {
                        DateTime date = DateTime.Now.Date;

                        if (item.FromDate.Date > DateTime.Now.Date)
                        {
                            date = item.FromDate.Date;
                        }

                        for (; date < DateTime.Now.Date.AddYears(1) && date <= item.ToDate; date = date.AddDays(1))
                        {
                            if (dateRoomHolds.ContainsKey(date))
                            {
                                dateRoomHolds[date]++;
                            }
                            else
                            {
                                dateRoomHolds.Add(date, 1);
                            }
                        }
                    }
                }

                // As in the first pass, operations filtered for this type are taken out of the
                // remaining list.
                blockingOperationsEdited.RemoveAll(p => filteredBlockOperations.Contains(p));

                // Builds ranges the same way as the first pass, keyed here by the integer room
                // type id.
                foreach (var date in dateRoomHolds.Keys.OrderBy(p => p))
                {
                    if (!roomTypeQuantities.Any(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == roomExtendedIdentifier))
                    {
                        var syncroinzationRoomType = syncronizationQuantities.SingleOrDefault(p => p.RoomTypeId == roomExtendedIdentifier);

                        roomTypeQuantities.Add(new RoomTypeQuantityByDateSyncronizationDTO
                        {
                            FromDate = date, ToDate = date, IsOpened = true, RoomTypeId =roomExtendedIdentifier,
                            Quantity = syncroinzationRoomType.Quantity - dateRoomHolds[date]
                        });
                    }
                    else
                    {
                        if (roomTypeQuantities.Any(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == roomExtendedIdentifier))
                        {
                            if (dateRoomHolds.ContainsKey(date.AddDays(-1)) && (dateRoomHolds[date.AddDays(-1)] == dateRoomHolds[date]))
                            {

                                roomTypeQuantities.Last(p => p.ToDate == date.AddDays(-1) && p.RoomTypeId == roomExtendedIdentifier).ToDate = date;
                            }
                            else
                            {
                                var syncroinzationRoomType = syncronizationQuantities.SingleOrDefault(p => p.RoomTypeId == roomExtendedIdentifier);

                                roomTypeQuantities.Add(new RoomTypeQuantityByDateSyncronizationDTO
                                {
                                    FromDate = date,
                                    ToDate = date,
                                    IsOpened = true,
                                    RoomTypeId = roomExtendedIdentifier,
                                    Quantity = syncroinzationRoomType.Quantity - dateRoomHolds[date]
                                });
                            }
                        }
                    }
                }
            }

            // Final shaping: a one-day range is sent as a single Date with FromDate and ToDate
            // cleared. A quantity below zero, which occurs when holds exceed rooms, becomes 0; for
            // example, 3 rooms with 4 holds give -1, sent as 0.
            foreach (RoomTypeQuantityByDateSyncronizationDTO roomTypeQuantity in roomTypeQuantities)
            {
                // Make it like simple it is tryggey to have start and end date diffrance of 1 day
                if (roomTypeQuantity.FromDate == roomTypeQuantity.ToDate)
                {
                    roomTypeQuantity.Date = roomTypeQuantity.FromDate;
                    roomTypeQuantity.FromDate = null;
                    roomTypeQuantity.ToDate = null;            
                }

                if (roomTypeQuantity.Quantity < 0)
                {
                    roomTypeQuantity.Quantity = 0;
                }
            }

            return roomTypeQuantities;
        }

        /// <summary>
        /// Iterator that yields one default entry per room type when enumerated. Grouping uses the
        /// RoomExtendedType objects, and Quantity is that group's room count. FromDate keeps the
        /// current time of day, and the range ends one year later.
        /// </summary>
        private IEnumerable<RoomTypeQuantityByDateSyncronizationDTO> GenerateAdditionalRoomTypesData(IEnumerable<IRoom> rooms)
        {
            var roomTypeGrouping = rooms.GroupBy(p => p.ServiceAndItem.RoomTypeSchema.RoomExtendedType);

            foreach (var roomType in roomTypeGrouping)
            {
                yield return new RoomTypeQuantityByDateSyncronizationDTO()
                {
                    RoomTypeId = (int)roomType.Key.Identifier,
                    FromDate = DateTime.Now,
                    ToDate = DateTime.Now.AddYears(1),
                    IsOpened = true,
                    IsDefaultQuantity = true,
                    Quantity = roomType.Count(),
                };
            }
        }

        /// <summary>
        /// Holds a date range with its room type. DaysDiff counts whole days and drops any part
        /// day; for example, midnight on the 1st to noon on the 3rd gives 2.
        /// </summary>
        private class OccupiedDiapason
        {
            public DateTime FromDate { get; set; }

            public DateTime ToDate { get; set; }

            public IRoomExtendedType RoomType { get; set; }

            public int DaysDiff { get { return (this.ToDate - this.FromDate).Days; } }
        }
    }
}
