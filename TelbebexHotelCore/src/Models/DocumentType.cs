/*
 * A document type row: its key, a free-text description and the DocumentTypeType value that
 * classifies it.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A type of document.
    /// </summary>
    [DataContract]
    public class DocumentType : IDocumentType
    {
        [DataMember]
        [Key]
        public int DocumentTypeId { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Type carries the enum kind; Description is only text and does not affect it.
        /// </summary>
        [DataMember]
        public DocumentTypeType Type { get; set; }
    }
}
