namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Kinds of identity documents.
    /// </summary>
    public enum IdentityDocumentTypeEnum
    {
        /// <summary>
        /// A guest's own document, recorded by the FIAS check-in reader.
        /// </summary>
        Passport = 0
    }
}
