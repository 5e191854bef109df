// Stand-in for System.Web.Http.SelfHost.HttpSelfHostServer of the package
// Microsoft.AspNet.WebApi.SelfHost, which the registry does not serve: the members the program
// calls, written from its callers, over HttpListener.
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace System.Web.Http.SelfHost
{
    /// <summary>
    /// A Web API server that takes the requests at its configuration's base address with an
    /// <see cref="HttpListener"/> and hands each to Web API's <see cref="HttpServer"/>.
    /// </summary>
    public class HttpSelfHostServer : HttpServer
    {
        private readonly HttpListener listener = new HttpListener();

        private readonly HttpMessageInvoker invoker;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpSelfHostServer"/> class.
        /// </summary>
        /// <param name="configuration">The configuration, with the base address to listen at.</param>
        public HttpSelfHostServer(HttpSelfHostConfiguration configuration)
            : base(configuration)
        {
            this.listener.Prefixes.Add(configuration.BaseAddress.ToString());
            this.invoker = new HttpMessageInvoker(this, false);
        }

        /// <summary>
        /// Starts listening; the requests are answered in the background.
        /// </summary>
        public Task OpenAsync()
        {
            this.listener.Start();
            Task.Run(this.ListenAsync);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.listener.IsListening)
            {
                this.listener.Close();
            }

            base.Dispose(disposing);
        }

        private async Task ListenAsync()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await this.listener.GetContextAsync();
                }
                catch (Exception) when (!this.listener.IsListening)
                {
                    return;
                }

                Task.Run(() => this.AnswerAsync(context));
            }
        }

        private async Task AnswerAsync(HttpListenerContext context)
        {
            HttpListenerRequest listenerRequest = context.Request;
            HttpListenerResponse listenerResponse = context.Response;
            using (var request = new HttpRequestMessage(new HttpMethod(listenerRequest.HttpMethod), listenerRequest.Url))
            {
                if (listenerRequest.HasEntityBody)
                {
                    request.Content = new StreamContent(listenerRequest.InputStream);
                }

                // TryAddWithoutValidation keeps a header as sent: Add throws on a bare token in
                // Authorization.
                foreach (string name in listenerRequest.Headers)
                {
                    string[] values = listenerRequest.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(name, values);
                    }
                }

                try
                {
                    using (HttpResponseMessage response = await this.invoker.SendAsync(request, CancellationToken.None))
                    {
                        listenerResponse.StatusCode = (int)response.StatusCode;
                        foreach (var header in response.Headers.Where(h => h.Key != "Transfer-Encoding"))
                        {
                            listenerResponse.Headers.Add(header.Key, string.Join(",", header.Value));
                        }

                        if (response.Content != null)
                        {
                            byte[] body = await response.Content.ReadAsByteArrayAsync();
                            listenerResponse.ContentType = response.Content.Headers.ContentType?.ToString();
                            listenerResponse.ContentLength64 = body.Length;
                            await listenerResponse.OutputStream.WriteAsync(body, 0, body.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    listenerResponse.StatusCode = (int)HttpStatusCode.InternalServerError;
                }

                listenerResponse.Close();
            }
        }
    }
}
