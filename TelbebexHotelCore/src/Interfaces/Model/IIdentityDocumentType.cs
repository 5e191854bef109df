namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The kind of an identity document, one of IdentityDocumentTypeEnum.
    /// </summary>
    public interface IIdentityDocumentType
    {
    }
}
