namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// The bed a guest of an operation detail sleeps in.
    /// </summary>
    [DataContract]
    public class AccomodationBedType : IAccomodationBedType
    {
        [DataMember]
        [Key]
        public int AccomodationBedTypeId { get; set; }
    }
}
