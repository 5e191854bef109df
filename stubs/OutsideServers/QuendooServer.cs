// Stand-in for the Quendoo PMS API (see ../shared/OUTSIDE-SERVERS.md, "Quendoo"): keeps the bookings and
// property settings it is given per api_key; getBookings answers the bookings not yet acked,
// ackBooking removes one; the property data and availability posted to it are kept, readable back.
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
    /// The Quendoo stand-in. Point the local setting QuendooBaseUrl at <see cref="LoopbackServer.BaseUrl"/>.
    /// Besides the API it answers POST /stand-in/bookings?api_key=K (a booking or an array of them),
    /// POST /stand-in/settings?api_key=K (the settings object) and GET /stand-in/received?api_key=K
    /// (what was posted to ackBooking, postExternalPropertyData and updateAvailability).
    /// </summary>
    public class QuendooServer : LoopbackServer
    {
        private readonly object sync = new object();

        private readonly Dictionary<string, List<JObject>> bookings = new Dictionary<string, List<JObject>>();

        private readonly Dictionary<string, JObject> settings = new Dictionary<string, JObject>();

        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        private readonly Dictionary<string, List<JToken>> received = new Dictionary<string, List<JToken>>();

        /// <summary>
        /// Offers a booking (a JSON object, or an array of them) to the api key; one with the
        /// booking_id of a booking not yet acked takes its place, as a new revision.
        /// </summary>
        public void AddBooking(string apiKey, string json)
        {
            var token = ParseJson(json);
            lock (this.sync)
            {
                if (!this.bookings.TryGetValue(apiKey, out var list))
                {
                    this.bookings[apiKey] = list = new List<JObject>();
                }

                foreach (JObject booking in Objects(token))
                {
                    list.RemoveAll(b => SameBooking(b, booking));
                    list.Add(booking);
                }
            }
        }

        /// <summary>
        /// Sets the property settings of the api key, e.g. {"booking_ota_codes":[{"id","name","favicon"}]}.
        /// </summary>
        public void SetPropertySettings(string apiKey, string json)
        {
            lock (this.sync)
            {
                this.settings[apiKey] = (JObject)ParseJson(json);
            }
        }

        /// <summary>
        /// Serves the bytes at the given path (e.g. a favicon named in the settings).
        /// </summary>
        public void AddFile(string path, byte[] bytes)
        {
            lock (this.sync)
            {
                this.files[path] = bytes;
            }
        }

        /// <summary>
        /// The bookings of the api key that have not been acked.
        /// </summary>
        public IList<JObject> Bookings(string apiKey)
        {
            lock (this.sync)
            {
                return this.bookings.TryGetValue(apiKey, out var list) ? list.ToList() : new List<JObject>();
            }
        }

        /// <summary>
        /// The bodies posted with the api key to a call: "ackBooking", "postExternalPropertyData"
        /// or "updateAvailability".
        /// </summary>
        public IList<JToken> Received(string apiKey, string call)
        {
            lock (this.sync)
            {
                return this.received.TryGetValue(apiKey + "|" + call, out var list) ? list.ToList() : new List<JToken>();
            }
        }

        /// <summary>
        /// Reads {"&lt;api_key&gt;":{"bookings":[...],"settings":{...}}}.
        /// </summary>
        public override void Load(string path)
        {
            foreach (var property in ((JObject)ParseJson(File.ReadAllText(path))).Properties())
            {
                if (property.Value["bookings"] != null)
                {
                    this.AddBooking(property.Name, property.Value["bookings"].ToString());
                }

                if (property.Value["settings"] != null)
                {
                    this.SetPropertySettings(property.Name, property.Value["settings"].ToString());
                }
            }
        }

        /// <summary>
        /// Whether two bodies name the same booking_id, given as a number or as text.
        /// </summary>
        private static bool SameBooking(JToken one, JToken other)
        {
            return one["booking_id"]?.ToString() == other["booking_id"]?.ToString();
        }

        /// <inheritdoc />
        protected override void Answer(HttpListenerContext context, string body)
        {
            string path = PathOf(context);
            string apiKey = context.Request.QueryString["api_key"] ?? string.Empty;
            string call = path.Substring(path.LastIndexOf('/') + 1);
            byte[] file;
            lock (this.sync)
            {
                this.files.TryGetValue(path, out file);
            }

            if (file != null)
            {
                Reply(context, 200, file, "image/png");
            }
            else if (path.EndsWith("/stand-in/bookings"))
            {
                this.AddBooking(apiKey, body);
                Reply(context, 200, "{}");
            }
            else if (path.EndsWith("/stand-in/settings"))
            {
                this.SetPropertySettings(apiKey, body);
                Reply(context, 200, "{}");
            }
            else if (path.EndsWith("/stand-in/received"))
            {
                var answer = new JObject();
                foreach (var name in new[] { "ackBooking", "postExternalPropertyData", "updateAvailability" })
                {
                    answer[name] = new JArray(this.Received(apiKey, name));
                }

                Reply(context, 200, answer.ToString());
            }
            else if (path.EndsWith("/Booking/getBookings"))
            {
                Reply(context, 200, new JObject(new JProperty("data", new JArray(this.Bookings(apiKey)))).ToString());
            }
            else if (path.EndsWith("/Property/getPropertySettings"))
            {
                var data = new JObject();
                lock (this.sync)
                {
                    this.settings.TryGetValue(apiKey, out var given);
                    foreach (var name in (context.Request.QueryString["names"] ?? string.Empty).Split(','))
                    {
                        if (given?[name] != null)
                        {
                            data[name] = given[name];
                        }
                    }
                }

                Reply(context, 200, new JObject(new JProperty("data", data)).ToString());
            }
            else if (context.Request.HttpMethod == "POST"
                && (path.EndsWith("/Booking/ackBooking") || path.EndsWith("/Property/postExternalPropertyData") || path.EndsWith("/Availability/updateAvailability")))
            {
                var posted = ParseJson(body);
                lock (this.sync)
                {
                    if (!this.received.TryGetValue(apiKey + "|" + call, out var list))
                    {
                        this.received[apiKey + "|" + call] = list = new List<JToken>();
                    }

                    list.Add(posted);
                    if (call == "ackBooking" && this.bookings.TryGetValue(apiKey, out var pending))
                    {
                        pending.RemoveAll(b => SameBooking(b, posted));
                    }
                }

                Reply(context, 200, "{}");
            }
            else
            {
                Reply(context, 404, "{}");
            }
        }
    }
}
