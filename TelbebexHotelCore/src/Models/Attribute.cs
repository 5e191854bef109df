namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// An attribute a discount is given for.
    /// </summary>
    [DataContract]
    public class Attribute : IAttribute
    {
        [DataMember]
        [Key]
        public int AttributeId { get; set; }
    }
}
