/*
 * Creates a new T with its parameterless constructor on every call to New.
 */
namespace Telbebex.Core.Common.ExpressionEvaluator
{
    class FactoryElement<T> : IFactoryElement
            where T : new()
    {
        public object New()
        {
            return new T();
        }
    }
}
