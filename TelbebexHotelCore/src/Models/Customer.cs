/*
 * Persists a hotel guest with its identity documents. The documents are exposed twice: as the
 * concrete entity collection and, through ICustomer, as an interface-typed view that writes
 * through to that same collection.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A guest of the hotel, with the identity documents.
    /// </summary>
    [DataContract]
    public class Customer : ICustomer
    {
        /// <summary>
        /// Because the set starts non-null, the interface view from Of is a live adapter on a new
        /// customer rather than null.
        /// </summary>
        public Customer()
        {
            // Collections start empty so callers can add to them before saving.
            this.IdentityDocuments = new HashSet<IdentityDocument>();
        }

        [DataMember]
        [Key]
        public int CustomerId { get; set; }

        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PersonalNumber { get; set; }

        [DataMember]
        public DateTime? Birthdate { get; set; }

        [DataMember]
        public GenderType Gender { get; set; }

        [DataMember]
        public bool IsChild { get; set; }

        [DataMember]
        public string Nationality { get; set; }

        [DataMember]
        public CustomerNationality CustomerNationality { get; set; }

        [DataMember]
        public virtual ICollection<IdentityDocument> IdentityDocuments { get; set; }

        ICollection<IIdentityDocument> ICustomer.IdentityDocuments
        {
            // Of wraps the concrete set, so adds and removes through ICustomer change
            // IdentityDocuments itself; a null set gives null.
            get { return CollectionAdapter<IIdentityDocument, IdentityDocument>.Of(this.IdentityDocuments); }
            // From reuses the set behind an adapter; any other collection becomes a new list that
            // drops items which are not IdentityDocument.
            set { this.IdentityDocuments = CollectionAdapter<IIdentityDocument, IdentityDocument>.From(value); }
        }

        [DataMember]
        public int MainObjectId { get; set; }

        [DataMember]
        public int? Age { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Phone { get; set; }
    }
}
