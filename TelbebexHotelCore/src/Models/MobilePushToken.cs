namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;

    /// <summary>
    /// The push token of a device of the mobile app.
    /// </summary>
    [DataContract]
    public class MobilePushToken
    {
        [DataMember]
        [Key]
        public int MobilePushTokenId { get; set; }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public string Platform { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
    }
}
