using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A document type, told apart by its translated description.
    /// </summary>
    public interface IDocumentType
    {
        string Description { get; set; }

        DocumentTypeType Type { get; set; }
    }
}
