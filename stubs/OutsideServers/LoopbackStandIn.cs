// Stand-in helper (not a real outside server): the HttpListener on a free loopback port that the
// OCR, Sendera and DigitalVision stand-ins answer on. Requests are answered one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// An HttpListener on a free loopback port; each request is handed to <see cref="Answer"/>.
    /// </summary>
    public abstract class LoopbackStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// Starts listening on a free loopback port.
        /// </summary>
        protected LoopbackStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            this.BaseUrl = "http://127.0.0.1:" + port;
            this.listener.Prefixes.Add(this.BaseUrl + "/");
            this.listener.Start();
            Task.Run(this.Listen);
        }

        /// <summary>
        /// Gets the address the stand-in answers on, without a trailing slash.
        /// </summary>
        public string BaseUrl { get; }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Dispose()
        {
            this.listener.Close();
        }

        /// <summary>
        /// Answers one request: the status code, and the body in <paramref name="answer"/>.
        /// </summary>
        protected abstract int Answer(HttpListenerRequest request, string body, out string answer);

        /// <summary>
        /// Reads a query string or a form body (name=value pairs joined by &amp;).
        /// </summary>
        protected static Dictionary<string, string> ReadForm(string text)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in (text ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                values[Uri.UnescapeDataString(parts[0].Replace('+', ' '))] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
            }

            return values;
        }

        private async Task Listen()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await this.listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                this.Serve(context);
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string answer;
            int status;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                lock (this)
                {
                    status = this.Answer(context.Request, body, out answer);
                }
            }
            catch (Exception ex)
            {
                status = 500;
                answer = ex.Message;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
