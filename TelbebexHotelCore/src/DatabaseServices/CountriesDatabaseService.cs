using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The countries of the guests' nationalities. Codes and names are matched in any case, as
    /// the callers give "bg" and "BG" alike.
    /// </summary>
    public class CountriesDatabaseService : DatabaseServiceBase, ICountriesDatabaseService
    {
        public CountriesDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public IEnumerable<ICountry> GetAllCountries()
        {
            return this.Context.Set<Country>().ToList();
        }

        /// <summary>
        /// Gets the country of the code, or null.
        /// </summary>
        public async Task<ICountry> GetCountryNameByCode(string code)
        {
            string lowerCode = code?.ToLower();
            return await this.Context.Set<Country>().FirstOrDefaultAsync(c => c.Code.ToLower() == lowerCode);
        }

        /// <summary>
        /// Gets the country of the name, or null.
        /// </summary>
        public async Task<ICountry> GetCountryByName(string name)
        {
            string lowerName = name?.ToLower();
            return await this.Context.Set<Country>().FirstOrDefaultAsync(c => c.Name.ToLower() == lowerName);
        }
    }
}
