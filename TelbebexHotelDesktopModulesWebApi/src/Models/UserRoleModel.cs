namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represnets the user role model.
    /// </summary>
    public class UserRoleModel
    {
        /// <summary>
        /// Gets or sets the id of the role.
        /// </summary>
        public int RoleId { get; set; }

        /// <summary>
        /// Gets or sets the name of the role.
        /// </summary>
        public string RoleName { get; set; }
    }
}
