namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Common;
  using Telbebex.Core.Interfaces.Model;
  using System.Collections.Generic;

  /// <summary>
  /// Log Activity Database Service.
  /// </summary>
  public interface ILogActivityService
  {
    /// <summary>
    /// Adds the activity to database.
    /// </summary>
    /// <param name="logActivity">The log activity.</param>
    void AddActivityToDatabase(ILogActivity logActivity);

    /// <summary>
    /// Saves the changes.
    /// </summary>
    void SaveChanges();

    /// <summary>
    /// Gets the type of the activity.
    /// </summary>
    /// <param name="activityTypeEnum">The type of the activity enum.</param>
    /// <returns>Activity Type.</returns>
    IActivityType GetActivityType(ActivityTypeEnum activityTypeEnum);

    /// <summary>
    /// Gets the type of the module.
    /// </summary>
    /// <param name="moduleTypeEnum">The type of the module enum.</param>
    /// <returns>Module type dependency.</returns>
    IModuleType GetModuleType(ModuleTypeEnum moduleTypeEnum);

    /// <summary>
    /// Gets all activities.
    /// </summary>
    /// <returns>All activities.</returns>
    IEnumerable<IActivityType> GetAllActivities();
    }
}
