namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The data read from the image of an identity card.
    /// </summary>
    public interface IOCRIdentityCardData
    {
        string Name { get; set; }

        string Surname { get; set; }

        string FamilyName { get; set; }

        string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the personal identification number of a Bulgarian citizen.
        /// </summary>
        string EGN { get; set; }

        string ExpiryDate { get; set; }

        string BirthDate { get; set; }
    }
}
