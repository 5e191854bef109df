using Telbebex.Framework.Core.Interfaces;

namespace Telbebex.Framework.Core.Models
{
    /// <summary>
    /// A configured account of a hotel TV system, filled from the local setting TVSystemConfiguration.
    /// </summary>
    public class TVSystemAccount : ITVSystemAccount
    {
        /// <summary>
        /// Gets or sets the user name of the account.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password of the account.
        /// </summary>
        public string Password { get; set; }
    }
}
