/*
 * Company kinds, with Default at 0 and Turoperator at 1, each with a display resource key.
 */
using Telbebex.Core.Common;

namespace Telbebex.Core.Helpers
{
    public enum CompanyTypeEnum
    {
        [DisplayString(ResourceKey = "strDefault")]
        Default = 0,
        [DisplayString(ResourceKey = "strTuroperator")]
        Turoperator = 1
    }
}
