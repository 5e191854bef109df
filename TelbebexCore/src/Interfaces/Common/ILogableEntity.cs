/*
 * An entity that supplies text for a log entry and the activity type it records.
 */
using Telbebex.Core.Common;

namespace Telbebex.Core.Interfaces.Common
{
    public interface ILogableEntity
    {
        string GetLogValue();

        ActivityTypeEnum GetActivityType();
    }
}
