/*
 * Authenticates Web API requests by a token header. A request without the header, or with a token
 * that the container-resolved token generator service rejects, gets an ErrorResult of 401. Setting
 * that result stops the request before the action runs. A valid token leaves the context
 * untouched, and the challenge step adds nothing.
 */
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Common;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web.Http.Results;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Filters;

public class CustomTokenAuthenticationFilter : IAuthenticationFilter
{
    private readonly IUnityContainer _container;
    
    public CustomTokenAuthenticationFilter(IUnityContainer container)
    {
        _container = container;
    }

    /// <summary>
    /// True lets this filter be applied more than once in the same pipeline.
    /// </summary>
    public bool AllowMultiple => true;
    
    public async Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
    {
        // The early return matters: without it, GetValues below would throw for the missing
        // header.
        if (!context.Request.Headers.Contains(Constants.AUTHENTICATION_TOKEN_HEADER_NAME))
        {
            context.ErrorResult = new ResponseMessageResult(new HttpResponseMessage(HttpStatusCode.Unauthorized));
            return;
        }
        
        // SingleOrDefault throws if the header carries more than one value.
        var token = context.Request.Headers.GetValues(Constants.AUTHENTICATION_TOKEN_HEADER_NAME).SingleOrDefault();

        var tokenGeneratorService = _container.Resolve<ITokenGeneratorService>();

        // Success just returns; no principal is set on the context.
        var isTokenValid = await tokenGeneratorService.IsTokenValid(token);
        
        if (isTokenValid)
        {
            return;
        }
        
        context.ErrorResult = new ResponseMessageResult(new HttpResponseMessage(HttpStatusCode.Unauthorized));
    }

    /// <summary>
    /// No challenge is added to 401 responses.
    /// </summary>
    public async Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
    {
        await Task.CompletedTask;
    }
}
