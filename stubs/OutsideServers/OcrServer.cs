// Stand-in for the ID card reading service and its token endpoint (an Azure AD client-credentials token
// and the recogniser's UploadIdFiles). It cannot recognise images: each uploaded file is text with one
// Name=value line per card field, and those fields are answered back.
// From the command line: OcrServer [port] [file.json], the file {"tokenSeconds":N,"clients":{"id":"secret"}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// Issues bearer tokens with an expiry to the clients it was given (POST /token) and reads the card
    /// fields of the files uploaded with a valid token (POST /home/UploadIdFiles).
    /// </summary>
    public class OcrServer : LoopbackServer
    {
        private readonly Dictionary<string, string> clients = new Dictionary<string, string>();
        private readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
        private int tokenSeconds;

        /// <summary>
        /// Creates the stand-in; the tokens it issues last an hour.
        /// </summary>
        public OcrServer()
            : this(3600)
        {
        }

        /// <summary>
        /// Creates the stand-in; the tokens it issues last <paramref name="tokenSeconds"/> seconds.
        /// </summary>
        public OcrServer(int tokenSeconds)
        {
            this.tokenSeconds = tokenSeconds;
        }

        /// <summary>
        /// Gets the address of the token endpoint (local setting OcrTokenUrl).
        /// </summary>
        public string TokenUrl => this.BaseUrl + "/token";

        /// <summary>
        /// Gets the address of the upload endpoint (local setting OcrServiceUrl).
        /// </summary>
        public string UploadUrl => this.BaseUrl + "/home/UploadIdFiles";

        /// <summary>
        /// Gets the number of tokens issued.
        /// </summary>
        public int TokensIssued => this.tokens.Count;

        /// <summary>
        /// Lets the client with this id and secret fetch tokens.
        /// </summary>
        public void AddClient(string clientId, string clientSecret)
        {
            lock (this)
            {
                this.clients[clientId] = clientSecret;
            }
        }

        /// <summary>
        /// Reads {"tokenSeconds":N,"clients":{"id":"secret", ...}}.
        /// </summary>
        public override void Load(string path)
        {
            var given = ParseJson(File.ReadAllText(path));
            this.tokenSeconds = (int?)given["tokenSeconds"] ?? this.tokenSeconds;
            foreach (var client in ((JObject)given["clients"]).Properties())
            {
                this.AddClient(client.Name, (string)client.Value);
            }
        }

        /// <inheritdoc/>
        protected override void Answer(HttpListenerContext context, string body)
        {
            string answer;
            int status;
            lock (this)
            {
                status = this.Answer(context.Request, body, out answer);
            }

            Reply(context, status, answer);
        }

        /// <summary>
        /// Answers one request: the status code, and the body in <paramref name="answer"/>.
        /// </summary>
        private int Answer(HttpListenerRequest request, string body, out string answer)
        {
            answer = string.Empty;
            if (request.HttpMethod != "POST")
            {
                return 405;
            }

            if (request.Url.AbsolutePath == "/token")
            {
                Dictionary<string, string> form = ReadForm(body);
                if (!form.TryGetValue("client_id", out string clientId) || !this.clients.TryGetValue(clientId, out string secret)
                    || !form.TryGetValue("client_secret", out string given) || given != secret || !form.TryGetValue("grant_type", out string grant) || grant != "client_credentials")
                {
                    answer = "{\"error\":\"invalid_client\"}";
                    return 401;
                }

                string token = Guid.NewGuid().ToString("N");
                this.tokens[token] = DateTime.UtcNow.AddSeconds(this.tokenSeconds);
                answer = JsonConvert.SerializeObject(new { access_token = token, token_type = "Bearer", expires_in = this.tokenSeconds, ext_expires_in = this.tokenSeconds });
                return 200;
            }

            if (request.Url.AbsolutePath != "/home/UploadIdFiles")
            {
                return 404;
            }

            string authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("Bearer ") || !this.tokens.TryGetValue(authorization.Substring(7), out DateTime expiry) || expiry < DateTime.UtcNow)
            {
                return 401;
            }

            var cards = ReadFiles(request.ContentType, body).Select(ReadCard).ToList();
            if (cards.Count == 0)
            {
                answer = "{\"error\":\"no files\"}";
                return 400;
            }

            answer = JsonConvert.SerializeObject(cards);
            return 200;
        }

        /// <summary>
        /// Returns the contents of the multipart parts named "files".
        /// </summary>
        private static IEnumerable<string> ReadFiles(string contentType, string body)
        {
            int at = (contentType ?? string.Empty).IndexOf("boundary=", StringComparison.Ordinal);
            if (at < 0)
            {
                yield break;
            }

            string boundary = "--" + contentType.Substring(at + 9).Trim('"');
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split > 0 && (part.Substring(0, split).Contains("name=files") || part.Substring(0, split).Contains("name=\"files\"")))
                {
                    yield return part.Substring(split + 4).TrimEnd('\r', '\n');
                }
            }
        }

        /// <summary>
        /// Reads the card fields of one file, one Name=value a line.
        /// </summary>
        private static Dictionary<string, string> ReadCard(string text)
        {
            return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split(new[] { '=' }, 2))
                .Where(parts => parts.Length == 2)
                .ToDictionary(parts => parts[0].Trim(), parts => parts[1].Trim());
        }
    }
}
