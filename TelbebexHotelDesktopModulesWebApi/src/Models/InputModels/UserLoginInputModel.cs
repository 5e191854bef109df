/*
 * Holds the user name and password bound from a login request body.
 */
namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.InputModels
{
    public class UserLoginInputModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
