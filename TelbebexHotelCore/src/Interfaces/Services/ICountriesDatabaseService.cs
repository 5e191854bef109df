using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Countries database service.
    /// </summary>
    public interface ICountriesDatabaseService : IDataModelService
    {
        IEnumerable<ICountry> GetAllCountries();

        /// <summary>
        /// Gets the country with the two-letter code, or null.
        /// </summary>
        Task<ICountry> GetCountryNameByCode(string code);

        /// <summary>
        /// Gets the country with the name, or null.
        /// </summary>
        Task<ICountry> GetCountryByName(string name);
    }
}
