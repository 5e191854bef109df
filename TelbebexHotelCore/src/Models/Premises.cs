/*
 * Describes premises of a location, stored as a kind of OperationItem so that an operation or
 * account line can point at it and so that it uses the inherited OperationItemId as its key. It
 * adds a number, name, capacity, description, an optional location sent only as its id, and an
 * IsDeleted flag.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// Premises of a location where services are given (e.g. a spa room).
    /// </summary>
    [DataContract]
    public class Premises : OperationItem, IPremises
    {
        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Capacity { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? LocationId { get; set; }

        public virtual Location Location { get; set; }

        ILocation IPremises.Location
        {
            get { return this.Location; }
            set { this.Location = value as Location; }
        }

        [DataMember]
        public bool IsDeleted { get; set; }
    }
}
