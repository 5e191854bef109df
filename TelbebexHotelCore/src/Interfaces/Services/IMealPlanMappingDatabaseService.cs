using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Database service of the mappings of HotelRunner meal plans.
    /// </summary>
    public interface IMealPlanMappingDatabaseService
    {
        /// <summary>
        /// Gets the mapping of the meal plan name of the property, or null.
        /// </summary>
        IMealPlanMapping GetMealPlanByName(string name, string propertyId);
    }
}
