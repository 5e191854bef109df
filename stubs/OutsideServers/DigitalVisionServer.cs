// Stand-in for the DigitalVision hotel TV system (one CGI address): it hands out tokens, opens a
// session for a login whose pass is sha1(token + password) of an account it was given, and keeps the
// rooms and bills sent with a valid session.
// From the command line: DigitalVisionServer [port] [file.json], the file {"user":"password", ...}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// GET / gives {"token"}; GET ?type=login&amp;user&amp;pass gives {"session"}; a form POST of
    /// type=rooms|bills&amp;session&amp;data keeps the data, per room number.
    /// </summary>
    public class DigitalVisionServer : LoopbackServer
    {
        private readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        private readonly List<string> tokens = new List<string>();
        private readonly HashSet<string> sessions = new HashSet<string>();

        /// <summary>
        /// Gets the number of login requests, granted or not.
        /// </summary>
        public int Logins { get; private set; }

        /// <summary>
        /// Gets the number of sessions opened.
        /// </summary>
        public int SessionsOpened => this.sessions.Count;

        /// <summary>
        /// Gets the rooms kept, by room number.
        /// </summary>
        public Dictionary<string, JToken> Rooms { get; } = new Dictionary<string, JToken>();

        /// <summary>
        /// Gets the bills kept, by room number.
        /// </summary>
        public Dictionary<string, JToken> Bills { get; } = new Dictionary<string, JToken>();

        /// <summary>
        /// Adds an account that may log in.
        /// </summary>
        public void AddAccount(string user, string password)
        {
            lock (this)
            {
                this.accounts[user] = password;
            }
        }

        /// <summary>
        /// Reads the accounts, {"user":"password", ...}.
        /// </summary>
        public override void Load(string path)
        {
            foreach (var account in ((JObject)ParseJson(File.ReadAllText(path))).Properties())
            {
                this.AddAccount(account.Name, (string)account.Value);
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
            Dictionary<string, string> form = ReadForm(request.HttpMethod == "POST" ? body : request.Url.Query);
            form.TryGetValue("type", out string type);
            if (type == null)
            {
                string token = Guid.NewGuid().ToString("N");
                this.tokens.Add(token);
                answer = JsonConvert.SerializeObject(new { token });
                return 200;
            }

            if (type == "login")
            {
                this.Logins++;
                form.TryGetValue("user", out string user);
                form.TryGetValue("pass", out string pass);
                string matched = user != null && this.accounts.TryGetValue(user, out string password)
                    ? this.tokens.FirstOrDefault(t => Sha1(t + password) == pass)
                    : null;
                if (matched == null)
                {
                    answer = "{\"error\":\"login failed\"}";
                    return 403;
                }

                this.tokens.Remove(matched);
                string session = Guid.NewGuid().ToString("N");
                this.sessions.Add(session);
                answer = JsonConvert.SerializeObject(new { session });
                return 200;
            }

            Dictionary<string, JToken> kept = type == "rooms" ? this.Rooms : type == "bills" ? this.Bills : null;
            if (kept == null || !form.TryGetValue("session", out string given) || !this.sessions.Contains(given))
            {
                answer = "{\"error\":\"no session\"}";
                return 403;
            }

            foreach (JProperty room in JObject.Parse(form["data"]).Properties())
            {
                kept[room.Name] = room.Value;
            }

            answer = "{\"result\":\"ok\"}";
            return 200;
        }

        private static string Sha1(string text)
        {
            using (var sha1 = SHA1.Create())
            {
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
