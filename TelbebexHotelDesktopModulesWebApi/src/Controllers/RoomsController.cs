/*
 * Serves read-only views of the hotel's rooms and one status-changing endpoint over HTTP. Each
 * read endpoint loads rooms through the database service, then filters or reshapes them in memory.
 * GetModels is the shared projection into RoomModel for the room lists. The status change looks
 * the room up and asks the rooms service to combine its current status with the requested one
 * before the database service stores the result.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    public class RoomsController : ApiController
    {
        private readonly IRoomsDatabaseService _roomsDbService;
        private readonly IRoomsService _roomsService;

        public RoomsController(IRoomsDatabaseService roomsDbService, IRoomsService roomsService)
        {
            _roomsDbService = roomsDbService;
            _roomsService = roomsService;
        }

        [HttpGet]
        [Route("api/roomtypes")]
        public async Task<IHttpActionResult> GetAllRooms()
        {
            var rooms = await _roomsDbService.GetAllRoomsAsync(CancellationToken.None);
            // Yields one entry per room, so several rooms with the same schema at one location
            // give several entries until Distinct is applied below.
            var types = rooms.Select(p => new { ExtendedType = p.ServiceAndItem.RoomTypeSchema, p.Location });
            // Groups rely on Location's own equality. PriceCategoriesCount walks the whole
            // deferred types sequence again for every entry, counting rooms whose extended type
            // Identifier and location id both match. For example, three rooms of one extended type
            // at location 5 give 3.
            var typesRequest = types.GroupBy(p => p.Location).Select(p => new
            {
                LocationId = p.Key.MainObjectId,
                LocationName = p.Key.Name,
                RoomTypes = p.Distinct().Select(pint => new
                {
                    ExtendedTypeId = pint.ExtendedType.RoomExtendedType.Identifier,
                    ExtendedTypeName = pint.ExtendedType.RoomExtendedType.ExtendedTypeName,
                    DefaultTypeId = pint.ExtendedType.RoomExtendedType.RoomDefaultType.Identifier,
                    DefaultExtendedtypeName = pint.ExtendedType.RoomExtendedType.RoomDefaultType.DefaultTypeName,
                    Description = pint.ExtendedType.Description,
                    pint.ExtendedType.MaxNumberOfPeople,
                    PriceCategoriesCount = types.Count(p2 => p2.ExtendedType.RoomExtendedType.Identifier == pint.ExtendedType.RoomExtendedType.Identifier && p2.Location.MainObjectId == p.Key.MainObjectId)
                }).ToList()
            });
            // typesRequest is still a deferred query at this point, so the grouping and counting
            // run while the response is being serialized.
            return Ok(typesRequest);
        }

        /// <summary>
        /// Despite the method name, this returns every room, shaped by GetModels, with no
        /// filtering.
        /// </summary>
        [HttpGet]
        [Route("api/rooms")]
        public async Task<IHttpActionResult> GetAllRoomTypes()
        {
            var rooms = await _roomsDbService.GetAllRoomsAsync(CancellationToken.None);
            var roomModels = GetModels(rooms);
            return Ok(roomModels);
        }

        [HttpGet]
        [Route("api/rooms/locationId={locationId}")]
        public async Task<IHttpActionResult> GetAllRoomsByLocationId(int? locationId)
        {
            // Zero and negative ids are rejected with their value echoed in the message.
            if (locationId <= 0)
            {
                return BadRequest($"Invalid locationId : {locationId}");
            }

            var rooms = await _roomsDbService.GetAllRoomsAsync(CancellationToken.None);
            // Filtering happens after all rooms are loaded, so the cost does not shrink with the
            // location.
            rooms = rooms.Where(p => p.Location.MainObjectId == locationId.Value);
            var roomModels = GetModels(rooms);
            return Ok(roomModels);
        }

        [HttpPost]
        [Route("api/rooms/roomId={roomId}&status={status}")]
        public async Task<IHttpActionResult> ChangeRoomStatus(int? roomId, RoomStatusTypes status)
        {
            // A missing id and an unknown id both give a bare 400.
            if (roomId == null)
            {
                return BadRequest();
            }

            var room = await _roomsDbService.GetRoomByMainObjectId(roomId.Value);

            if (room == null)
            {
                return BadRequest();
            }

            // The stored status becomes whatever the rooms service returns for the current status
            // plus the requested one.
            var roomStatus = _roomsService.AddStatus(room.RoomStatus, status);

            _roomsDbService.ChangeRoomStatus(room, roomStatus);

            return Ok();
        }

        [HttpGet]
        [Route("api/availablerooms/fromDate={fromDate}&toDate={toDate}")]
        public async Task<IHttpActionResult> GetAllAvailableRooms(string fromDate, string toDate)
        {
            // A string that fails to parse leaves default(DateTime), whose year is 1, and the
            // check below relies on that.
            DateTime.TryParse(fromDate, out DateTime startDate);
            DateTime.TryParse(toDate, out DateTime endDate);

            // An unparsed date or a from date equal to or after the to date yields 400, so the
            // range is never empty.
            if (startDate.Year == 1 || endDate.Year == 1 || startDate >= endDate)
            {
                return BadRequest("Invalid dates");
            }

            var rooms = await _roomsService.GetAvailableRooms(startDate, endDate, 0, CancellationToken.None);
            var roomModels = GetModels(rooms);
            return Ok(roomModels);
        }

        /// <summary>
        /// Builds a lazy projection, and each room must have a Location and a ServiceAndItem with a
        /// RoomTypeSchema for the property reads to succeed.
        /// </summary>
        private IEnumerable<Models.RoomModel> GetModels(IEnumerable<IRoom> rooms) => rooms.Select(p => new Models.RoomModel
        {
            RoomId = p.MainObjectId,
            Building = p.BuildingNumber,
            Floor = p.Floor,
            LocationId = p.Location.MainObjectId,
            Number = p.Number,
            Status = p.RoomStatus,
            RoomType = new Models.RoomTypeViewModel
            {
                Description = p.ServiceAndItem.RoomTypeSchema.Description,
                Id = p.ServiceAndItem.RoomTypeSchema.RoomTypeSchemaId,
                MaxCapacity = p.ServiceAndItem.RoomTypeSchema.MaxNumberOfPeople
            }
        });
    }
}
