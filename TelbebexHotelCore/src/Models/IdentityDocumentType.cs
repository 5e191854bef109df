namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A kind of identity document; Identifier is the kind the database service looks it up by.
    /// </summary>
    [DataContract]
    public class IdentityDocumentType : IIdentityDocumentType
    {
        [DataMember]
        [Key]
        public int IdentityDocumentTypeId { get; set; }

        [DataMember]
        public IdentityDocumentTypeEnum Identifier { get; set; }
    }
}
