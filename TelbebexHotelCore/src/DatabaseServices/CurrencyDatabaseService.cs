/*
 * Answers currency lookups from the data context, and every query starts from the Currencies set,
 * which leaves deleted rows out. The default currency is chosen by a stored rate of exactly 1, and
 * the lowest id wins when several share that rate. It comes in a synchronous and an asynchronous
 * form of the same query. Name lookups lower both sides, so case is ignored. The remaining
 * nomenclature members throw NotSupportedException on every call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.DataContext;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The currencies that are not deleted. The default currency is the one the others are rated
    /// against: its rate is 1 (the rate a currency without an update source keeps).
    /// </summary>
    public class CurrencyDatabaseService : DatabaseServiceBase, ICurrencyDatabaseService
    {
        /// <summary>
        /// Rates are compared for equality, so a rate stored as 1.0001 does not make a currency the
        /// default.
        /// </summary>
        private const decimal DefaultCurrencyRate = 1.0m;

        public CurrencyDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// This is the base of every query here, so a currency flagged IsDeleted is never returned,
        /// not even as the default.
        /// </summary>
        private IQueryable<Currency> Currencies
        {
            get { return this.Context.Set<Currency>().Where(c => !c.IsDeleted); }
        }

        public ICurrency GetDefaultCurrency()
        {
            // Ordering by id makes the pick stable: with currencies 3 and 7 both at rate 1,
            // currency 3 is returned, and with none at rate 1 the result is null.
            return this.Currencies.Where(c => c.Rate == DefaultCurrencyRate).OrderBy(c => c.CurrencyId).FirstOrDefault();
        }

        public async Task<ICurrency> GetDefaultCurrencyAsync()
        {
            // This is the same query as GetDefaultCurrency, so keep the two in step when one
            // changes.
            return await this.Currencies.Where(c => c.Rate == DefaultCurrencyRate).OrderBy(c => c.CurrencyId).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Gets the currency of the name (in any case, e.g. "EUR" or "eur"), or null.
        /// </summary>
        public ICurrency GetCurrencyByName(string name)
        {
            string lowerName = name?.ToLower();
            return this.Currencies.FirstOrDefault(c => c.Name.ToLower() == lowerName);
        }

        public void Add(ICurrency nomenclature)
        {
            throw new NotSupportedException();
        }

        public void Delete(ICurrency nomenclature)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ICurrency> GetAll()
        {
            throw new NotSupportedException();
        }

        public Task<IEnumerable<ICurrency>> GetAllAsync(CancellationToken? cancellationToken)
        {
            throw new NotSupportedException();
        }

        public bool IsUsed(ICurrency nomenclature)
        {
            throw new NotSupportedException();
        }

        public bool AreEqual(ICurrency firstNomenclature, ICurrency secondNomenclature)
        {
            throw new NotSupportedException();
        }

        public ICurrency GetContextNomenclature(ICurrency nomenclature)
        {
            throw new NotSupportedException();
        }

        public Task<ICurrency> GetContextNomenclatureAsync(ICurrency nomenclature)
        {
            throw new NotSupportedException();
        }
    }
}
