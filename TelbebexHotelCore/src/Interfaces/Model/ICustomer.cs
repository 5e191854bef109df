/*
 * Describes a hotel guest: identity and contact details, age data, and nationality held twice, as
 * a country name and as a CustomerNationality value.
 */
using System;
using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A guest of the hotel.
    /// </summary>
    public interface ICustomer
    {
        string Number { get; set; }

        string Name { get; set; }

        string PersonalNumber { get; set; }

        DateTime? Birthdate { get; set; }

        GenderType Gender { get; set; }

        bool IsChild { get; set; }

        /// <summary>
        /// The name of the customer's country.
        /// </summary>
        string Nationality { get; set; }

        CustomerNationality CustomerNationality { get; set; }

        /// <summary>
        /// Each document pairs an IDocumentType and an IIdentityDocumentType with its number and
        /// the place it was issued from.
        /// </summary>
        ICollection<IIdentityDocument> IdentityDocuments { get; set; }

        int MainObjectId { get; set; }

        int? Age { get; set; }

        string Email { get; set; }

        string Phone { get; set; }
    }
}
