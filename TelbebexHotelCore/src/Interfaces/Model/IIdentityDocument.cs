namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An identity document of a customer.
    /// </summary>
    public interface IIdentityDocument
    {
        IDocumentType DocumentType { get; set; }

        IIdentityDocumentType IdentityDocumentType { get; set; }

        string Number { get; set; }

        string IssuedFrom { get; set; }
    }
}
