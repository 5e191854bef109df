// Stand-in for the Expo push service (see ../shared/OUTSIDE-SERVERS.md, "Expo push"): keeps every
// message pushed to it, readable back, and answers each with "ok", or with the error
// DeviceNotRegistered for the tokens it was told are unregistered.
// Written from the program's calls, for the tests and the command line; no part of the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// The Expo push stand-in. Point the local setting ExpoPushUrl at <see cref="LoopbackServer.BaseUrl"/>
    /// (any path takes the push). Besides the push it answers POST /stand-in/unregistered (an array of
    /// tokens) and GET /stand-in/pushes (every message kept).
    /// </summary>
    public class ExpoPushServer : LoopbackServer
    {
        private readonly object sync = new object();

        private readonly List<JObject> pushes = new List<JObject>();

        private readonly HashSet<string> unregistered = new HashSet<string>();

        /// <summary>
        /// Gets every message pushed so far ({to, title, body, channelId, sound, data}).
        /// </summary>
        public IList<JObject> Pushes
        {
            get
            {
                lock (this.sync)
                {
                    return this.pushes.ToList();
                }
            }
        }

        /// <summary>
        /// Tells the stand-in that these tokens are no longer registered.
        /// </summary>
        public void MarkUnregistered(params string[] tokens)
        {
            lock (this.sync)
            {
                this.unregistered.UnionWith(tokens);
            }
        }

        /// <summary>
        /// Reads {"unregistered":["token", ...]}.
        /// </summary>
        public override void Load(string path)
        {
            this.MarkUnregistered(ParseJson(File.ReadAllText(path))["unregistered"].Values<string>().ToArray());
        }

        /// <inheritdoc />
        protected override void Answer(HttpListenerContext context, string body)
        {
            string path = PathOf(context);
            if (path.EndsWith("/stand-in/unregistered"))
            {
                this.MarkUnregistered(ParseJson(body).Values<string>().ToArray());
                Reply(context, 200, "{}");
            }
            else if (path.EndsWith("/stand-in/pushes"))
            {
                Reply(context, 200, new JArray(this.Pushes).ToString());
            }
            else if (context.Request.HttpMethod == "POST")
            {
                var posted = ParseJson(body);
                var data = new JArray();
                lock (this.sync)
                {
                    foreach (JObject message in Objects(posted))
                    {
                        this.pushes.Add(message);
                        string to = message["to"]?.ToString();
                        data.Add(this.unregistered.Contains(to)
                            ? new JObject(
                                new JProperty("status", "error"),
                                new JProperty("message", "\"" + to + "\" is not a registered push notification recipient"),
                                new JProperty("details", new JObject(new JProperty("error", "DeviceNotRegistered"), new JProperty("expoPushToken", to))))
                            : new JObject(new JProperty("status", "ok"), new JProperty("id", Guid.NewGuid().ToString())));
                    }
                }

                Reply(context, 200, new JObject(new JProperty("data", data)).ToString());
            }
            else
            {
                Reply(context, 404, "{}");
            }
        }
    }
}
