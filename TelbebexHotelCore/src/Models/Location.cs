/*
 * A hotel location row: its key, a MainObjectId, a name and an active flag. It also holds ApiKey
 * and Token, plus the IsHRActive and HRId pair.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A location (property) of the hotel.
    /// </summary>
    [DataContract]
    public class Location : ILocation
    {
        [DataMember]
        [Key]
        public int LocationId { get; set; }

        [DataMember]
        public int MainObjectId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public string ApiKey { get; set; }

        /// <summary>
        /// IsHRActive and HRId are separate fields; nothing here ties one to the other.
        /// </summary>
        [DataMember]
        public bool IsHRActive { get; set; }

        [DataMember]
        public string HRId { get; set; }

        [DataMember]
        public string Token { get; set; }
    }
}
