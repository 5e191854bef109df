/*
 * An entity that carries a status and a main object id and can be cloned.
 */
using Telbebex.Core.Helpers.Behaviours;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.Interfaces.Common
{
    public interface IAuditableEntity : ICloneable
    {
        IStatus Status { get; set; }

        int StatusId { get; set; }

        int MainObjectId { get; set; }

        /// <summary>
        /// Read-only; implementers report whether a related property changed.
        /// </summary>
        bool IsRelationalPropChanged { get; }
    }
}
