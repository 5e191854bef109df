using System.Threading.Tasks;

namespace Telbebex.Core.Interfaces.Common
{
    /// <summary>
    /// A constructor pattern.
    /// </summary>
    public interface IAsyncConstructorPattern
    {
        /// <summary>
        /// Completes when asynchronous initialisation finishes. Await it before using the object.
        /// </summary>
        Task Initializer { get; }
    }
}
