/*
 * Keeps the name of the HTTP header meant to carry the authentication token.
 */
namespace Telbebex.Hotel.Desktop.Modules.WebApi.Common
{
    public static class Constants
    {
        public static string AUTHENTICATION_TOKEN_HEADER_NAME = "Authorization";
    }
}
