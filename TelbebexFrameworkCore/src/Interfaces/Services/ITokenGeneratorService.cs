using System.Threading.Tasks;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Makes and checks the users' access tokens.
    /// </summary>
    public interface ITokenGeneratorService
    {
        string GenerateUserToken(IUser user);

        Task<bool> IsTokenValid(string token);
    }
}
