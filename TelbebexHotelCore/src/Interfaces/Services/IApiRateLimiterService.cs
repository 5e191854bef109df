using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Keeps the requests to an outside API within its rate limit.
    /// </summary>
    public interface IApiRateLimiterService
    {
        /// <summary>
        /// Runs the call within the rate limit, retrying while the API answers "too many requests"
        /// or the call throws; gives the successful response, or null.
        /// </summary>
        Task<HttpResponseMessage> ExecuteAsync(Func<Task<HttpResponseMessage>> apiCall);
    }
}
