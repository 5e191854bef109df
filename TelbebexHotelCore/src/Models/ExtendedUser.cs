namespace Telbebex.Hotel.Core.Models
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Telbebex.Core.Models;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// The hotel's user: the application user with the locations it works in and its e-mail.
    /// </summary>
    [DataContract]
    public class ExtendedUser : User, IExtendedUser
    {
        public ExtendedUser()
        {
            // Collections start empty so a new user can be filled before saving.
            this.Locations = new HashSet<Location>();
        }

        [DataMember]
        public virtual ICollection<Location> Locations { get; set; }

        ICollection<ILocation> IExtendedUser.Locations
        {
            get { return CollectionAdapter<ILocation, Location>.Of(this.Locations); }
            set { this.Locations = CollectionAdapter<ILocation, Location>.From(value); }
        }

        [DataMember]
        public string Email { get; set; }
    }
}
