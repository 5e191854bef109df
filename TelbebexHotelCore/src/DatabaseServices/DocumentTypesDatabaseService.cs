/*
 * Serves identity document kinds from the data context: the whole list, and the tracked copy of a
 * given kind found by its id. The other nomenclature members throw NotSupportedException, the
 * synchronous GetContextNomenclature included, so callers need the asynchronous form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The kinds of the guests' identity documents (passport, driving licence, identity card).
    /// </summary>
    public class DocumentTypesDatabaseService : DatabaseServiceBase, IDocumentTypesDatabaseService
    {
        public DocumentTypesDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public IEnumerable<IDocumentType> GetAll()
        {
            // ToList runs the query at once and returns a fixed list rather than a live query.
            return this.Context.Set<DocumentType>().ToList();
        }

        /// <summary>
        /// Gets the document type of this context with the id of the given one, or null.
        /// </summary>
        public Task<IDocumentType> GetContextNomenclatureAsync(IDocumentType nomenclature)
        {
            // Find looks at the entities this context already tracks before it queries the
            // database. A null argument, or any IDocumentType that is not the DocumentType entity,
            // gives null, and the returned task is already completed.
            return Task.FromResult<IDocumentType>(nomenclature is DocumentType documentType ? this.Context.Set<DocumentType>().Find(documentType.DocumentTypeId) : null);
        }

        public void Add(IDocumentType nomenclature)
        {
            throw new NotSupportedException();
        }

        public void Delete(IDocumentType nomenclature)
        {
            throw new NotSupportedException();
        }

        public Task<IEnumerable<IDocumentType>> GetAllAsync(CancellationToken? cancellationToken)
        {
            throw new NotSupportedException();
        }

        public bool IsUsed(IDocumentType nomenclature)
        {
            throw new NotSupportedException();
        }

        public bool AreEqual(IDocumentType firstNomenclature, IDocumentType secondNomenclature)
        {
            throw new NotSupportedException();
        }

        public IDocumentType GetContextNomenclature(IDocumentType nomenclature)
        {
            throw new NotSupportedException();
        }
    }
}
