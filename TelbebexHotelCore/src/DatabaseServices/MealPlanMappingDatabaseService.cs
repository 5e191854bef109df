using System.Linq;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The mappings of the HotelRunner properties' meal plans to the local packages.
    /// </summary>
    public class MealPlanMappingDatabaseService : DatabaseServiceBase, IMealPlanMappingDatabaseService
    {
        public MealPlanMappingDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// Gets the mapping of the meal plan name (in any case) of the property, or null.
        /// </summary>
        public IMealPlanMapping GetMealPlanByName(string name, string propertyId)
        {
            string lowerName = name?.ToLower();
            return this.Context.Set<MealPlanMapping>().FirstOrDefault(m => m.Name.ToLower() == lowerName && m.PropertyId == propertyId);
        }
    }
}
