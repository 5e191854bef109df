/*
 * Lets an entity compare itself with another auditable entity.
 */
namespace Telbebex.Core.Interfaces.Common
{
    public interface IComparableAuditableEntity
    {
        bool IsEqualTo(IAuditableEntity entity);
    }
}
