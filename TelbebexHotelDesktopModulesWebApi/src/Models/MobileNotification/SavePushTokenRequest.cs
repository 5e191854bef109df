/*
 * Body of the save-token request: the push token and the platform it belongs to.
 */
namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.MobileNotification
{
    public class SavePushTokenRequest
    {
        public string Token { get; set; }
        public string Platform { get; set; }
    }
}
