/*
 * Gives TV system services default request builders that return an empty string until a derived
 * class overrides them.
 */
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using System.Net.Http.Headers;
using System.Net.Http;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.TVSystems
{
    public abstract class TVSystemBaseService : ITVSystemBaseService
    {
        protected TVSystemBaseService() { }

        public virtual string GetTokenRequest()
        {
            return string.Empty;
        }

        /// <summary>
        /// Ignores user and password here; overrides decide how to use them.
        /// </summary>
        public virtual string GetSessionIdRequest(string user, string password)
        {
            return string.Empty;
        }
    }
}
