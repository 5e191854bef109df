namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Kinds of document types.
    /// </summary>
    public enum DocumentTypeType
    {
        /// <summary>
        /// A personal identity document: passport, driving licence or identity card.
        /// </summary>
        Personal = 0
    }
}
