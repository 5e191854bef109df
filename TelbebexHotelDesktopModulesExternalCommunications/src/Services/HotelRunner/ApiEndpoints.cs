/*
 * Holds the HotelRunner API base address and the path components that
 * HotelRunnerService.GenerateRequestURL appends after it; the connected-channels entry is already
 * a full address rather than a component.
 */
namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.HotelRunner
{
    class ApiEndpoints
    {
        public static string BaseURL = "https://app.hotelrunner.com/api/v2/apps";
        public static string GetRoomsComponent = "rooms";
        public static string UpdateRoomsDailyComponent = "rooms/daily";
        public static string UpdateRoomsDateRangeComponent = "rooms/~";
        public static string GetReservationsComponent = "reservations";
        public static string ConfirmReservationsComponent = "reservations/~";
        public static string GetConnectedChannelListOfPropertyEndpoint = "https://app.hotelrunner.com/api/v2/apps/infos/connected_channels";
    }
}
