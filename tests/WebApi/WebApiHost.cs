using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http.SelfHost;
using Newtonsoft.Json;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Unity;

namespace Telbebex.Tests.WebApi
{
    /// <summary>
    /// The program started as App starts it, with the in-memory data and the Web API on at a free
    /// loopback port; calls its endpoints over HTTP. Disposing closes the server and deletes the
    /// local configuration. Tests that use it belong to the "Local configuration" collection.
    /// </summary>
    public sealed class WebApiHost : IDisposable
    {
        private readonly LocalProgram program;

        /// <summary>
        /// Starts the program with the Web API's settings and the others given.
        /// </summary>
        public WebApiHost(params (string Key, object Value)[] settings)
        {
            string baseAddress = $"http://127.0.0.1:{LocalProgram.FreePort()}/";
            this.program = new LocalProgram(settings.Concat(new (string, object)[] { (ConfigurationKey.WebApiConfigurationIsActive, "True"), (ConfigurationKey.WebApiConfiguration, baseAddress) }).ToArray());
            this.Client = new HttpClient { BaseAddress = new Uri(baseAddress) };
        }

        /// <summary>The program's container.</summary>
        public IUnityContainer Container => this.program.Container;

        /// <summary>The in-memory database: rows go in here (then SaveChanges).</summary>
        public IDataContext Data => this.Container.Resolve<IDataContext>();

        /// <summary>A client at the Web API's base address.</summary>
        public HttpClient Client { get; }

        /// <summary>GET of a path, with the token in the Authorization header when given.</summary>
        public Task<HttpResponseMessage> GetAsync(string path, string token = null)
        {
            return this.SendAsync(HttpMethod.Get, path, null, token);
        }

        /// <summary>POST of a body as JSON (none when null), with the token when given.</summary>
        public Task<HttpResponseMessage> PostAsync(string path, object body, string token = null)
        {
            return this.SendAsync(HttpMethod.Post, path, body, token);
        }

        /// <summary>Asserts a 200 answer and reads its JSON body.</summary>
        public static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            string text = await response.Content.ReadAsStringAsync();
            Xunit.Assert.True(response.StatusCode == HttpStatusCode.OK, $"{(int)response.StatusCode}: {text}");
            return JsonConvert.DeserializeObject<T>(text);
        }

        public void Dispose()
        {
            this.Client.Dispose();
            if (this.Container.IsRegistered<HttpSelfHostServer>())
            {
                this.Container.Resolve<HttpSelfHostServer>().Dispose();
            }

            this.program.Dispose();
        }

        /// <summary>A request of the method to a path, with the body as JSON and the token when given.</summary>
        public Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object body, string token)
        {
            var request = new HttpRequestMessage(method, path);
            if (token != null)
            {
                request.Headers.TryAddWithoutValidation("Authorization", token);
            }

            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            return this.Client.SendAsync(request);
        }
    }
}
