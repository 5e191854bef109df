// Stand-in support: the small HttpListener server on a loopback port that each outside server's
// stand-in in this folder runs on. Written for the tests and the command line; no part of the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that hands each request, with its body read as text, to the
    /// stand-in that derives from it.
    /// </summary>
    public abstract class LoopbackServer : IDisposable
    {
        private HttpListener listener;

        /// <summary>
        /// Gets the port the server listens on (0 before Start).
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// Gets the server's address, e.g. http://127.0.0.1:50123 (no trailing slash).
        /// </summary>
        public string BaseUrl => "http://127.0.0.1:" + this.Port;

        /// <summary>
        /// Starts listening on the given port, or on a free one when it is 0.
        /// </summary>
        public LoopbackServer Start(int port = 0)
        {
            this.Port = port != 0 ? port : FreePort();
            this.listener = new HttpListener();
            this.listener.Prefixes.Add(this.BaseUrl + "/");
            this.listener.Start();
            Task.Run(this.Listen);
            return this;
        }

        /// <summary>
        /// Fills the stand-in from a JSON file, as at its start from the command line.
        /// </summary>
        public virtual void Load(string path)
        {
            throw new NotSupportedException(this.GetType().Name + " takes no file");
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public void Dispose()
        {
            this.listener?.Close();
        }

        /// <summary>
        /// Answers one request; the body is the request's text (empty when it has none).
        /// </summary>
        protected abstract void Answer(HttpListenerContext context, string body);

        /// <summary>
        /// Sends a text answer (JSON unless told otherwise) and closes the request.
        /// </summary>
        protected static void Reply(HttpListenerContext context, int status, string text, string contentType = "application/json")
        {
            Reply(context, status, Encoding.UTF8.GetBytes(text ?? string.Empty), contentType + "; charset=utf-8");
        }

        /// <summary>
        /// Sends a bytes answer and closes the request.
        /// </summary>
        protected static void Reply(HttpListenerContext context, int status, byte[] bytes, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Reads JSON as it was given: date-like strings stay strings.
        /// </summary>
        protected static JToken ParseJson(string json)
        {
            return JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        /// <summary>
        /// The objects of a JSON array, or the one object given alone.
        /// </summary>
        protected static IEnumerable<JObject> Objects(JToken token)
        {
            return token is JArray array ? array.Children<JObject>() : new[] { (JObject)token };
        }

        /// <summary>
        /// The request's path without a trailing slash, e.g. "/rooms/daily".
        /// </summary>
        protected static string PathOf(HttpListenerContext context)
        {
            return context.Request.Url.AbsolutePath.TrimEnd('/');
        }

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

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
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

                _ = Task.Run(() => this.Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                this.Answer(context, body);
            }
            catch (Exception exception)
            {
                try
                {
                    Reply(context, 500, exception.Message, "text/plain");
                }
                catch (Exception)
                {
                    // The client has gone.
                }
            }
        }
    }
}
