/*
 * Minimal factory contract in which each call to New returns an object.
 */
namespace Telbebex.Core.Common.ExpressionEvaluator
{
    internal interface IFactoryElement
    {
        object New();
    }
}
