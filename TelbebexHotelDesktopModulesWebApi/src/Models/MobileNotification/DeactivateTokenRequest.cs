/*
 * Body of the deactivate-token request; it carries only the token string.
 */
namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.MobileNotification
{
    public class DeactivateTokenRequest
    {
        public string Token { get; set; }
    }
}
