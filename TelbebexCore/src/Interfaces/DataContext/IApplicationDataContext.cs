using System.Threading.Tasks;

namespace Telbebex.Core.Interfaces.DataContext
{
    /// <summary>
    /// A context of application.
    /// </summary>
    public interface IApplicationDataContext
    {
        /// <summary>
        /// WaitAsync and Release are meant to be called as a pair around access to the context.
        /// Release returns an int.
        /// </summary>
        Task WaitAsync();


        int Release();
    }
}
