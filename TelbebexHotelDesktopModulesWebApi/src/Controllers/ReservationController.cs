/*
 * Exposes HTTP endpoints, all under the api/ prefix, for creating, editing, reading and importing
 * hotel reservations. The create and edit endpoints first validate the request. They then confirm
 * that the requested room appears in the available-rooms list for the dates and hand the data to
 * an operations service resolved from the Unity container. The edit endpoint first maps its model
 * into a container-built DTO. The read endpoint rebuilds a reservation view from an operation's
 * first account, its reservation record and its room, with any lookup failure reported as 404.
 * Online bookings are passed to the reservations service, and its success flag and message become
 * the HTTP status.
 */
namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    #region - Using -

    using System;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Web.Http;

    using Telbebex.Core.Common;
    using Telbebex.Core.Interfaces.Common;
    using Telbebex.Core.Interfaces.DatabaseServices;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces;
    using Telbebex.Hotel.Core.Interfaces.Helpers;
    using Telbebex.Hotel.Core.Interfaces.Model;
    using Telbebex.Hotel.Core.Interfaces.Services;
    using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;
    using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
    using Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels;
    using Unity;

    #endregion

    [RoutePrefix("api")]
    public class ReservationController : ApiController
    {
        #region - Protected members -

        /// <summary>
        /// Resolves IRoomsService, IOperationsServices and the DTO and child model instances at
        /// call time, next to the constructor-injected database services.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IOperationsDatabaseService _operationsDatabaseService;
        private readonly IReservationsService _reservationsService;
        private readonly IPricelistDatabaseService _pricelistDatabaseService;
        private readonly IRoomsDatabaseService _roomsDatabaseService;

        public ReservationController(
            IUnityContainer container,
            IOperationsDatabaseService operationsDatabaseService,
            IReservationsService reservationsService,
            IPricelistDatabaseService pricelistDatabaseService,
            IRoomsDatabaseService roomsDatabaseService)
        {
            this._container = container;
            this._operationsDatabaseService = operationsDatabaseService;
            this._reservationsService = reservationsService;
            this._pricelistDatabaseService = pricelistDatabaseService;
            this._roomsDatabaseService = roomsDatabaseService;
        }
        #endregion

        [HttpPost]
        [Route("reservation")]
        public async Task<IHttpActionResult> MakeReservation([FromBody] ReservationInputModel reservationInputModel)
        {
            // Availability is queried before any field check, so a room missing from this list
            // gets 409 Conflict even when other fields would also fail validation.
            var rooms =
                await this._container.Resolve<IRoomsService>().GetAvailableRooms(
                    reservationInputModel.FromDate,
                    reservationInputModel.ToDate);

            if (!rooms.Any(r => r.MainObjectId == reservationInputModel.OperationItemId))
            {
                return this.Conflict();
            }

            if (reservationInputModel.OperationItemId <= 0)
            {
                return this.BadRequest($"Invalid MainObjectId : {reservationInputModel.OperationItemId}");
            }

            if (reservationInputModel.FromDate >= reservationInputModel.ToDate)
            {
                return this.BadRequest($"Invalid dates: fromDate: {reservationInputModel.FromDate} >= toDate: {reservationInputModel.ToDate}");
            }

            // Passes when at least one of the two counts is positive, so zero adults with one
            // child is accepted.
            if (reservationInputModel.AdultsCount <= 0 && reservationInputModel.ChildCount <= 0)
            {
                return this.BadRequest("Guests must be atleast 1");
            }

            if (reservationInputModel.Price < 0)
            {
                return this.BadRequest($"Price mustn't be negative number : {reservationInputModel.Price}");
            }

            if (reservationInputModel.PricelistId <= 0)
            {
                return this.BadRequest($"Invalid PriceList : {reservationInputModel.PricelistId}");
            }

            var operationsService = this._container.Resolve<IOperationsServices>();

            await operationsService.MakeReservation(
                reservationInputModel.OperationItemId,
                reservationInputModel.FromDate,
                reservationInputModel.ToDate,
                reservationInputModel.AdultsCount,
                reservationInputModel.ChildCount,
                reservationInputModel.CustomerName,
                reservationInputModel.Price,
                reservationInputModel.PricelistId,
                reservationInputModel.PackageId,
                reservationInputModel.AdditionalInfo,
                reservationInputModel.Reference,
                reservationInputModel.ChildrenAges);

            return this.Ok();
        }

        [HttpPost]
        [Route("v1/reservation")]
        public async Task<IHttpActionResult> SaveReservation([FromBody] ReservationEditModel reservationEditModel)
        {
            // Equal dates are rejected as well, so a stay must cover at least one day boundary.
            if (reservationEditModel.FromDate >= reservationEditModel.ToDate)
            {
                return this.BadRequest($"Invalid dates: fromDate: {reservationEditModel.FromDate} >= toDate: {reservationEditModel.ToDate}");
            }

            // Children are counted from the list itself; a null list counts as 0, so at least one
            // adult is then required.
            if (reservationEditModel.AdultsCount <= 0
                && (reservationEditModel.Children?.Count() ?? 0) <= 0)
            {
                return this.BadRequest("Guests must be atleast 1");
            }

            if (reservationEditModel.Price < 0)
            {
                return this.BadRequest($"Price mustn't be negative number : {reservationEditModel.Price}");
            }

            var room = await this._roomsDatabaseService.GetRoomByMainObjectId(reservationEditModel.OperationItemId);

            if (room == null)
            {
                return this.BadRequest($"This OperationItemId: {reservationEditModel.OperationItemId} is invalid");
            }

            var pricelist = await this._pricelistDatabaseService.GetContextPricelistByMainId(reservationEditModel.PricelistId);

            // Both location ids fall back to 0 when missing, so a pricelist and a room that both
            // lack a location count as matching, while one located and one not gives a mismatch.
            if (pricelist == null || (pricelist != null && (pricelist.Location?.MainObjectId ?? 0) != (room.Location?.MainObjectId ?? 0)))
            {
                return this.BadRequest($"This pricelistId : {reservationEditModel.PricelistId} is invalid for this OperationItemId: {reservationEditModel.OperationItemId}");
            }

            // Checked only when the request names a package (non-zero) and the pricelist has one;
            // a pricelist without a package accepts any PackageId.
            if (reservationEditModel.PackageId != 0 && pricelist.Package != null && pricelist.Package.PackageId != reservationEditModel.PackageId)
            {
                return this.BadRequest($"Тhis packageId: {reservationEditModel.PackageId} is invalid for this pricelistId: {reservationEditModel.PricelistId}");
            }

            // A positive OperationId must refer to an existing operation; zero or below skips this
            // lookup.
            if (reservationEditModel.OperationId > 0)
            {
                var operation = this._operationsDatabaseService.GetContextOperation(reservationEditModel.OperationId);

                if (operation == null)
                {
                    return this.BadRequest($"This OperationId: {reservationEditModel.OperationId} is invalid");
                }
            }

            // Unlike the older endpoint, the OperationId goes into the availability lookup
            // together with the dates.
            var rooms =
                await this._container.Resolve<IRoomsService>().GetAvailableRooms(
                    reservationEditModel.FromDate,
                    reservationEditModel.ToDate,
                    reservationEditModel.OperationId);

            if (!rooms.Any(r => r.MainObjectId == reservationEditModel.OperationItemId))
            {
                return this.Conflict();
            }

            var operationsService = this._container.Resolve<IOperationsServices>();

            // This overload reports success as a bool, and false becomes 500 rather than a
            // validation error.
            if (!await operationsService.MakeReservation(MapReservationEditModelToMobileReservationDto(reservationEditModel)))
            {
                return this.StatusCode(HttpStatusCode.InternalServerError);
            }

            return this.Ok();
        }

        [HttpGet]
        [Route("reservation/operationId={operationId}")]
        public async Task<IHttpActionResult> GetReservationByOperationId(int operationId)
        {
            if(operationId <= 0)
            {
                return this.BadRequest($"Invalid OperationId : {operationId}");
            }

            var operation = await this._operationsDatabaseService.FindAsync(operationId);
            if (operation == null)
            {
                return this.BadRequest("Invalid operation Id");
            }

            var operationOutputModel = await this.GetReservationInputModelByOperation(operation);

            // Null here covers a missing account, reservation record or room, and also any
            // exception raised while building the model.
            if (operationOutputModel == null)
            {
                return this.Content(HttpStatusCode.NotFound, new { Content = "Reservation not found for this operation!" });
            }

            return this.Ok(operationOutputModel);
        }

        [HttpPost]
        [Route("reservation/booking")]
        public async Task<IHttpActionResult> SaveOnlineReservation([FromBody] BookingRequest booking)
        {
            var result = await this._reservationsService.GenerateReservationAction(booking.BookingId);
            // Item1 is the success flag and Item2 the message; only the exact text
            // "InternalServerError" maps to 500, and any other failure returns 400 with the
            // message as its body.
            if (!result.Item1 && result.Item2 == "InternalServerError")
            {
                return this.StatusCode(HttpStatusCode.InternalServerError);
            }
            else if (!result.Item1)
            {
                return this.BadRequest(result.Item2);
            }

            return this.Ok();
        }

        /// <summary>
        /// Returns null rather than throwing on every failure path, and the caller turns that null
        /// into 404.
        /// </summary>
        private async Task<ReservationOutputModel> GetReservationInputModelByOperation(IOperation operation)
        {
            if (operation == null)
            {
                return null;
            }

            try
            {
                // Only the first account of the operation is used for customer, pricelist, package
                // and children.
                var operationAccount = operation.Accounts?.FirstOrDefault();

                if (operationAccount == null)
                {
                    return null;
                }

                var reservation = await this._operationsDatabaseService.GetReservationAsync(operation);

                if (reservation == null)
                {
                    return null;
                }

                // The room is found through a service created from the operations database
                // service, by the operation item's internal id rather than its main object id.
                var room = this._operationsDatabaseService
                    .CreateService<IRoomsDatabaseService>()
                    .GetRoomByOperationItemId(operation.OperationItem.OperationItemId);

                if (room == null)
                {
                    return null;
                }

                // Pricelist.MainObjectId.Value and Package.MainObjectId.Value throw when those
                // values are null, and the catch below turns that into a null result.
                var operationOutputModel = new ReservationOutputModel
                {
                    OperationItemId = room.MainObjectId,
                    FromDate = operation.FromDate,
                    ToDate = operation.ToDate,
                    AdultsCount = operation.AdultsNumber,
                    CustomerName = operationAccount.Customer?.Name,
                    Price = Math.Round(operation.Amount, 2),
                    PricelistId = operationAccount.Pricelist.MainObjectId.Value,
                    PackageId = operationAccount.Package != null
                        ? operationAccount.Package.MainObjectId.Value
                        : 0,
                    AdditionalInfo = reservation.AdditionalInfo,
                    Reference = reservation.Reference,
                };

                // Keeps detail rows with status 3 that fall on the arrival day and sit on a bed
                // item, then takes their customers that are children with a known age or
                // birthdate. A stored Age wins over one computed from the birthdate. A null
                // OperationDetails collection makes SelectMany throw, which is caught below.
                operationOutputModel.Children = operationAccount?
                    .AccountDetails?
                    .SelectMany(ad => ad.OperationDetails)
                    .Where(d => d.StatusId == 3
                            && d.Date.Date == operation.FromDate.Date
                            && d.OperationItem?.ServiceAndItem?.Identifier == ServiceAndItemsType.Bed)
                    .Select(od => od.Customer)
                    .Where(c => c != null && c.IsChild && (c.Age.HasValue || c.Birthdate.HasValue))
                    .Select(c => new ChildModel
                    {
                        Id = c.MainObjectId,
                        Age = c.Age ?? this.CalculateAgeFromBirdthDate(c.Birthdate.Value.Date),
                    })
                    .ToList();

                // The null-conditional chain yields null when AccountDetails is null, and clients
                // always get a list, possibly empty.
                if (operationOutputModel.Children == null)
                {
                    operationOutputModel.Children = new System.Collections.Generic.List<ChildModel>();
                }

                return operationOutputModel;
            }
            catch
            {
                return null;
            }
        }

        private IMobileReservationDTO MapReservationEditModelToMobileReservationDto(ReservationEditModel reservationEditModel)
        {
            // The DTO and each child model come from the container, so their concrete types follow
            // its registrations.
            var result = this._container.Resolve<IMobileReservationDTO>();

            result.OperationItemId = reservationEditModel.OperationItemId;
            result.FromDate = reservationEditModel.FromDate;
            result.ToDate = reservationEditModel.ToDate;
            result.AdultsCount = reservationEditModel.AdultsCount;
            result.CustomerName = reservationEditModel.CustomerName;
            result.Price = reservationEditModel.Price;
            result.PricelistId = reservationEditModel.PricelistId;
            result.PackageId = reservationEditModel.PackageId;
            result.AdditionalInfo = reservationEditModel.AdditionalInfo;
            result.Reference = reservationEditModel.Reference;
            result.OperationId = reservationEditModel.OperationId;
            result.Children = new System.Collections.Generic.List<IChildModel>();

            // A null Children list maps to an empty list rather than leaving the DTO's list unset.
            foreach (var child in reservationEditModel.Children ?? new System.Collections.Generic.List<ChildModel>())
            {
                var childModel = this._container.Resolve<IChildModel>();

                childModel.Id = child.Id;
                childModel.Age = child.Age;

                result.Children.Add(childModel);
            }

            return result;
        }

        /// <summary>
        /// Takes the whole-year difference from ApplicationDate.Now and subtracts one when this
        /// year's birthday has not yet come. Example: a year difference of 14 with the birthday
        /// still later in the year gives 13. Someone born on 29 February, checked on 28 February of
        /// a non-leap year, is not yet a year older, because AddYears lands on 28 February and the
        /// birth date is later.
        /// </summary>
        private int CalculateAgeFromBirdthDate(DateTime birdthDate)
        {
            var today = ApplicationDate.Now.Date;

            var age = today.Year - birdthDate.Year;

            if (birdthDate.Date > today.AddYears(-age))
            {
                age--;
            }

            return age;
        }
    }
}
