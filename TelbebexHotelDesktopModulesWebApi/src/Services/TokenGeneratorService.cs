using Telbebex.Core.Cryptography;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;
using System;
using System.Threading.Tasks;
using Telbebex.Core.Common;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Services
{
    /// <summary>
    /// Token generator service
    /// </summary>
    public class TokenGeneratorService : ITokenGeneratorService
    {
        private readonly IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenGeneratorService"/> class
        /// </summary>
        /// <param name="container">The dependency injection container</param>
        public TokenGeneratorService(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Generates an encrypted token for the specified user
        /// </summary>
        /// <param name="user">The user to generate the token for</param>
        /// <returns>The encrypted token</returns>
        public string GenerateUserToken(IUser user)
        {
            // The token starts with 8 bytes of the UTC creation time, so tokens made for the same
            // user at different moments differ.
            byte[] timestampBytes = BitConverter.GetBytes(DateTime.UtcNow.ToBinary());

            // user.Code must be valid Base64 text, or this throws FormatException.
            byte[] userCodeBytes = Convert.FromBase64String(user.Code.ToString());
            byte[] userNameBytes = Convert.FromBase64String(
                Cryptography.Encrypt(user.Name.ToString().Translate()));
            byte[] userRoleNameBytes = Convert.FromBase64String(
                Cryptography.Encrypt(user.UserRole.Name.ToString().Translate()));

            // The token is the time, code, name and role bytes joined with no separators or length
            // fields, so the parts cannot be split apart again.
            byte[] combinedBytes = new byte[timestampBytes.Length + userCodeBytes.Length + userNameBytes.Length + userRoleNameBytes.Length];
            Buffer.BlockCopy(timestampBytes, 0, combinedBytes, 0, timestampBytes.Length);
            Buffer.BlockCopy(userCodeBytes, 0, combinedBytes, timestampBytes.Length, userCodeBytes.Length);
            Buffer.BlockCopy(userNameBytes, 0, combinedBytes, timestampBytes.Length + userCodeBytes.Length, userNameBytes.Length);
            Buffer.BlockCopy(userRoleNameBytes, 0, combinedBytes, timestampBytes.Length + userCodeBytes.Length + userNameBytes.Length, userRoleNameBytes.Length);
            return Cryptography.Encrypt(Convert.ToBase64String(combinedBytes));
        }

        /// <summary>
        /// Method for checking whether a token exists
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<bool> IsTokenValid(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return false;
            }

            // A token is valid only if the users service still knows it; nothing here checks the
            // embedded time.
            return await _container.Resolve<IUsersService>().IsTokenAvailable(token);
        }        
    }
}
