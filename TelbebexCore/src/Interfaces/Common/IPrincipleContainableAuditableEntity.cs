/*
 * An auditable entity that can also list its principles as plain objects.
 */
using Telbebex.Core.Helpers.Behaviours;
using System.Collections.Generic;

namespace Telbebex.Core.Interfaces.Common
{
    /// <summary>
    /// ICloneable already comes through IAuditableEntity, so naming it again adds no members.
    /// </summary>
    public interface IPrincipleContainableAuditableEntity : IAuditableEntity, ICloneable
    {
        IEnumerable<object> GetPrinciples();
    }
}
