/*
 * Backs a mobile app's booking notifications. Two endpoints store or deactivate a device push
 * token and commit each change at once. Three read endpoints build the same query: single-item
 * bookings from the Quendoo and HotelRunner reservation services, merged with Union.
 * GetAllBookings turns that set into previews, and GetBookingsCount counts it. GetBookingDetails
 * picks one booking from it and enriches it with price list, package and room type names from
 * their database services.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models.MobileNotification;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models.MobileNotifications;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers;

[RoutePrefix("api")]
public class MobileNotificationsController : ApiController
{
    /// <summary>
    /// All six services are supplied by the constructor and only read afterwards.
    /// </summary>
    private readonly IMobilePushTokenDatabaseService _mobilePushTokenDatabaseService;
    private readonly IQuendooReservationService _quendooReservationService;
    private readonly IHotelRunnerReservationService _hotelRunnerReservationService;
    private readonly IRoomExtendedTypeDatabaseService _roomExtendedTypeDatabaseService;
    private readonly IPricelistDatabaseService _pricelistDatabaseService;
    private readonly IPackagesDatabaseService _packagesDatabaseService;

    public MobileNotificationsController(IMobilePushTokenDatabaseService mobilePushTokenDatabaseService,
                                         IQuendooReservationService quendooReservationService,
                                         IRoomExtendedTypeDatabaseService roomExtendedTypeDatabaseService,
                                         IPricelistDatabaseService pricelistDatabaseService,
                                         IPackagesDatabaseService packagesDatabaseService,
                                         IHotelRunnerReservationService hotelRunnerReservationService)
    {
        _mobilePushTokenDatabaseService = mobilePushTokenDatabaseService;
        _quendooReservationService = quendooReservationService;
        _roomExtendedTypeDatabaseService = roomExtendedTypeDatabaseService;
        _pricelistDatabaseService = pricelistDatabaseService;
        _packagesDatabaseService = packagesDatabaseService;
        _hotelRunnerReservationService = hotelRunnerReservationService;
    }

    [HttpPost]
    [Route("mobile-notifications/save-token")]
    public async Task<IHttpActionResult> SaveToken([FromBody] SavePushTokenRequest tkn)
    {
        // The add-or-update only stages the change; nothing is stored until SaveChangesAsync on
        // the next line completes.
        await _mobilePushTokenDatabaseService.AddOrUpdateMobilePushToken(tkn.Token, tkn.Platform);
        await _mobilePushTokenDatabaseService.SaveChangesAsync();
        return Ok();
    }

    /// <summary>
    /// OverrideAuthentication drops the authentication filters set at global or controller level,
    /// so this call is accepted without the token check the other actions get.
    /// </summary>
    [OverrideAuthentication]
    [HttpPut]
    [Route("mobile-notifications/deactivate-token")]
    public async Task<IHttpActionResult> DeactivateToken([FromBody] DeactivateTokenRequest tkn)
    {
        await _mobilePushTokenDatabaseService.DeactivateToken(tkn.Token);
        await _mobilePushTokenDatabaseService.SaveChangesAsync();
        return Ok();
    }

    [HttpGet]
    [Route("mobile-notifications/all-bookings")]
    public IHttpActionResult GetAllBookings()
    {
        // Only bookings with exactly one booking item are kept from either source. Union then
        // drops duplicates using the booking type's default equality. IsEdited is asked of the
        // Quendoo service for every booking in the merged list.
        var bookings = _quendooReservationService.Bookings.Where(x => x.BookingItems.Count() is 1)
                                                   .Union(_hotelRunnerReservationService.Bookings.Where(x => x.BookingItems.Count() is 1))
                                                   .Select(x => new MobileNotificationBookingPreviewDTO
                                                   {
                                                       BookingId = x.BookingId,
                                                       ClientName = x.Client.Name,
                                                       CheckinDate = x.CheckinDate,
                                                       CheckoutDate = x.CheckoutDate,
                                                       Platform = x.BookingPlatformName,
                                                       IsEdited = _quendooReservationService.IsBookingEdited(x)
                                                   });
        // The query is still deferred here; both sources are enumerated when the response is
        // serialized.
        return Ok(bookings);
    }

    [HttpGet]
    [Route("mobile-notifications/booking-details/{id}")]
    public async Task<IHttpActionResult> GetBookingDetails(int id)
    {
        // This repeats the list filter, so details can be fetched only for bookings the list would
        // show. A multi-item booking's id therefore yields 400.
        var booking = _quendooReservationService.Bookings.Where(x => x.BookingItems.Count() is 1)
                                                   .Union(_hotelRunnerReservationService.Bookings.Where(x => x.BookingItems.Count() is 1))
                                                   .FirstOrDefault(x => x.BookingId == id);
        // An unknown id is reported as 400 BadRequest, not 404.
        if (booking is null)
        {
            return BadRequest();
        }

        // The filter above guarantees one item, so this is that item.
        var bookingItem = booking.BookingItems?.FirstOrDefault();
        var priceListName = string.Empty;
        // A null, zero or negative price list id skips the lookup and leaves the name empty.
        if (bookingItem?.PricelistMainId is not null && bookingItem?.PricelistMainId > 0)
        {
            var priceList = await _pricelistDatabaseService.GetPricelistByMainId(bookingItem.PricelistMainId.Value);
            priceListName = priceList.Name;
        }
        string packageName = string.Empty;
        if (bookingItem?.PackageMainId is not null && bookingItem.PackageMainId > 0)
        {
            var package = await _packagesDatabaseService.GetPackageByMainId(bookingItem.PackageMainId.Value);
            // When no package is found the name becomes null, not an empty string.
            packageName = package?.Name;
        }
        // Without a booking item, identifier 0 is passed, and a missing room type yields an empty
        // name below.
        IRoomExtendedType roomType = _roomExtendedTypeDatabaseService.GetContextRoomTypeByIndentifier(bookingItem?.RoomExtendedTypeIdentifier ?? 0);

        var bookingDetails = new MobileNotificationBookingDTO
        {
            BookingId = booking.BookingId,
            BookingPlatformName = booking.BookingPlatformName,
            CheckinDate = booking.CheckinDate,
            CheckoutDate = booking.CheckoutDate,
            ClientName = booking.Client.Name,
            AdditionalNotes = booking.AdditionalNotes,
            Price = booking.TotalAmount,
            RevisionId = booking.RevisionId,
            RoomExtendedType = roomType?.ExtendedTypeName ?? string.Empty,
            PriceListName = priceListName,
            AdultsCount = bookingItem?.Adults ?? 0,
            ChildrenCount = bookingItem?.Children ?? 0,
            PackageName = packageName,
            BookingItemId = bookingItem?.BookingItemId ?? 0
        };
        return Ok(bookingDetails);
    }

    [HttpGet]
    [Route("mobile-notifications/count")]
    public IHttpActionResult GetBookingsCount()
    {
        // This counts the same merged set GetAllBookings lists, so the count matches the length of
        // that list.
        var count = _quendooReservationService.Bookings.Where(x => x.BookingItems.Count() is 1)
                                                   .Union(_hotelRunnerReservationService.Bookings.Where(x => x.BookingItems.Count() is 1))
                                                   .Count();
        return Ok(count);
    }
}
