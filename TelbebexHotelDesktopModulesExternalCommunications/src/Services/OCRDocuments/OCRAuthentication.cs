/*
 * Fetches an OAuth2 client-credentials access token for the OCR service by posting a form to the
 * token address, and keeps the last token received. GetToken returns the cached token unless none
 * is held, its ExpiresIn is zero, or the caller forces a refresh. ExpiresIn is tested only for
 * zero, so a cached token is reused whatever its age until a caller forces a refresh.
 */
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.OCRDocuments
{
    class OCRAuthentication
    {
        /// <summary>
        /// These four static values form the body of every token request.
        /// </summary>
        private static string grantType = "client_credentials";
        private static string clientId = "YOUR_CLIENT_ID";
        private static string clientSecret = "YOUR_CLIENT_SECRET";
        private static string scope = "api://YOUR_API_APP_ID/.default";

        private readonly string _tokenUrl;

        /// <summary>
        /// Per-instance cache, replaced on each successful fetch and kept when a fetch fails.
        /// </summary>
        private AuthenticationToken _cachedToken;

        /// <summary>
        /// Creates the token client for the token address given, or for the default address when none is given.
        /// </summary>
        public OCRAuthentication(string tokenUrl)
        {
            _tokenUrl = tokenUrl ?? Constants.TOKEN_OCR_URL;
        }

        public async Task<AuthenticationToken> GetToken(bool overideCache=false)
        {
            if(_cachedToken !=null && _cachedToken.ExpiresIn !=0 && !overideCache)
            {
                return _cachedToken;
            }

            using (var httpClientHandler = new HttpClientHandler())
            {
                using (var client = new HttpClient(httpClientHandler))
                {
                    var values = new Dictionary<string, string>
                    {
                        { "grant_type", grantType},
                        { "client_id",clientId},
                        { "client_secret",clientSecret},
                        {"scope",scope}
                    };

                    try
                    {
                        var response = await client.PostAsync(_tokenUrl, new FormUrlEncodedContent(values));

                        // Only 200 OK is accepted; any other status falls through to return null.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var authToken = JsonConvert.DeserializeObject<AuthenticationToken>(await response.Content.ReadAsStringAsync());
                            _cachedToken = authToken;

                            return authToken;
                        }
                    }
                    catch(HttpRequestException requestException)
                    {
                        // Network-level HttpRequestException gives null, while any other error is
                        // wrapped in OCRException with the stack trace as its message.
                        return null;
                    }
                    catch (Exception ex)
                    {
                        throw new OCRException(ex.StackTrace, ex);
                    }

                    return null;
                }
            }
        }
    }
}
