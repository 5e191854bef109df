/*
 * A customer's identity document, linked by nullable ids to its customer, its document type and
 * its identity document type. Each navigation is also exposed through IIdentityDocument by a cast.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// An identity document of a customer.
    /// </summary>
    [DataContract]
    public class IdentityDocument : IIdentityDocument
    {
        [DataMember]
        [Key]
        public int IdentityDocumentId { get; set; }

        /// <summary>
        /// Nullable, so a document can be stored without a customer.
        /// </summary>
        [DataMember]
        public int? CustomerId { get; set; }

        [DataMember]
        public int? DocumentTypeId { get; set; }

        public virtual DocumentType DocumentType { get; set; }

        IDocumentType IIdentityDocument.DocumentType
        {
            get { return this.DocumentType; }
            // The as cast stores null when the value is another IDocumentType implementation, so
            // the link is dropped rather than an exception thrown.
            set { this.DocumentType = value as DocumentType; }
        }

        [DataMember]
        public int? IdentityDocumentTypeId { get; set; }

        public virtual IdentityDocumentType IdentityDocumentType { get; set; }

        IIdentityDocumentType IIdentityDocument.IdentityDocumentType
        {
            get { return this.IdentityDocumentType; }
            // Same rule: a value that is not an IdentityDocumentType is stored as null.
            set { this.IdentityDocumentType = value as IdentityDocumentType; }
        }

        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string IssuedFrom { get; set; }
    }
}
