/*
 * Answers whether a reservable item is free for a date range. The POST action first rejects a
 * non-positive item id or an empty or reversed range with 400. It then resolves both services from
 * the Unity container on each call, loads the item by id, and asks the rooms service whether any
 * room of that type is free. The answer is returned as a JSON true or false.
 */
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers;

public class AvailabilityController : ApiController
{
    private readonly IUnityContainer _container;

    public AvailabilityController(IUnityContainer container)
    {
        _container = container;
    }
    
    [HttpPost]
    public async Task<IHttpActionResult> CheckAvailability([FromBody] ReservationInputModel reservationInputModel)
    {
        // The id is checked before the dates, so a request with both errors reports only the id.
        if(reservationInputModel.OperationItemId <= 0)
        {
            return this.BadRequest($"Invalid MainObjectId : {reservationInputModel.OperationItemId}");
        }

        // Equal dates are rejected too, because a stay ending on the day it starts covers zero
        // nights.
        if (reservationInputModel.FromDate >= reservationInputModel.ToDate)
        {
            return this.BadRequest($"Invalid dates: fromDate: {reservationInputModel.FromDate} >= toDate: {reservationInputModel.ToDate}");
        }
        
        var operationItemsDatabaseService = _container.Resolve<IOperationItemsDatabaseService>();
        var roomsService = _container.Resolve<IRoomsService>();
        var item = await operationItemsDatabaseService.GetOperationItemByIdAsync(reservationInputModel.OperationItemId);
        
        var result = await roomsService.AnyAvailableRoomsByType(item, reservationInputModel.FromDate, reservationInputModel.ToDate);
        
        // Both branches answer 200; only the boolean in the body differs.
        return result ? this.Ok(true) : this.Ok(false);
    }
}
