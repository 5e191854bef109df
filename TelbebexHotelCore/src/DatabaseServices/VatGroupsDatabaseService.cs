/*
 * Serves VAT groups from the data context, building its queries on one filter that keeps groups
 * which are active and not deleted. The tourism-rate lookup narrows that filter to a single group,
 * and the async listing reads it into a list; both run in the database only when the query is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.DataContext;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The VAT groups; the active ones are those in use and not deleted.
    /// </summary>
    public class VatGroupsDatabaseService : DatabaseServiceBase, IVatGroupsDatabaseService
    {
        /// <summary>
        /// Hands the container and data context to the base class, whose Context property the
        /// queries below read from.
        /// </summary>
        public VatGroupsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        private IQueryable<VatGroup> ActiveVatGroups
        {
            // Returns a new, unexecuted query on each read, so callers can chain further filters
            // that become part of the same database query.
            get { return this.Context.Set<VatGroup>().Where(g => g.IsActive && !g.IsDeleted); }
        }

        /// <summary>
        /// Gets the active VAT group of the accommodation (tourism) rate: the one whose accounting
        /// operation is the taxable supplies at 7/9%; null when there is none.
        /// </summary>
        public IVatGroup GetVatGroupForTourismPurpoces()
        {
            // Ordering by VatGroupId makes the choice stable when several groups match: with
            // matching ids 5 and 3, group 3 is returned. The null check keeps groups without an
            // accounting operation out of the match.
            return this.ActiveVatGroups
                .Where(g => g.AccountingOperation != null && g.AccountingOperation.Identifier == VatTerm.Облагаемидоставкис79ДДС)
                .OrderBy(g => g.VatGroupId)
                .FirstOrDefault();
        }

        public async Task<IEnumerable<IVatGroup>> GetAllActiveVatGroupsAsync(CancellationToken? cancellationToken)
        {
            // A null token is replaced with CancellationToken.None, so callers may pass null to
            // mean no cancellation; the query is read once and the list is returned as the result.
            return await this.ActiveVatGroups.ToListAsync(cancellationToken ?? CancellationToken.None);
        }

        public IVatGroup GetDefaultVatGroup()
        {
            throw new NotSupportedException();
        }

        public bool IsUsedByRoomsAndServices(IVatGroup nomenclature)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IVatGroup> GetAllActiveVatGroups()
        {
            throw new NotSupportedException();
        }

        public void Add(IVatGroup nomenclature)
        {
            throw new NotSupportedException();
        }

        public void Delete(IVatGroup nomenclature)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IVatGroup> GetAll()
        {
            throw new NotSupportedException();
        }

        public Task<IEnumerable<IVatGroup>> GetAllAsync(CancellationToken? cancellationToken)
        {
            throw new NotSupportedException();
        }

        public bool IsUsed(IVatGroup nomenclature)
        {
            throw new NotSupportedException();
        }

        public bool AreEqual(IVatGroup firstNomenclature, IVatGroup secondNomenclature)
        {
            throw new NotSupportedException();
        }

        public IVatGroup GetContextNomenclature(IVatGroup nomenclature)
        {
            throw new NotSupportedException();
        }

        public Task<IVatGroup> GetContextNomenclatureAsync(IVatGroup nomenclature)
        {
            throw new NotSupportedException();
        }
    }
}
