using System.Collections.Generic;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A user of the hotel program, with the locations the user works in.
    /// </summary>
    public interface IExtendedUser : IUser
    {
        /// <summary>
        /// Gets or sets the user's locations; none means all of them.
        /// </summary>
        ICollection<ILocation> Locations { get; set; }

        string Email { get; set; }
    }
}
