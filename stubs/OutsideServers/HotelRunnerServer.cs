// Stand-in for the HotelRunner apps API (see ../shared/OUTSIDE-SERVERS.md, "HotelRunner"): keeps the
// reservations and the room list it is given per hr_id and answers them (reservations paged); the
// daily and date-range room updates sent to it are kept, readable back.
// Written from the program's calls, for the tests and the command line; no part of the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// The HotelRunner stand-in. Point the local setting HotelRunnerBaseUrl at
    /// <see cref="LoopbackServer.BaseUrl"/>. Besides the API it answers POST
    /// /stand-in/reservations?hr_id=H (a reservation or an array of them), POST /stand-in/rooms?hr_id=H
    /// (the room array) and GET /stand-in/received?hr_id=H ({"daily":[bodies],"range":[queries]}).
    /// </summary>
    public class HotelRunnerServer : LoopbackServer
    {
        private readonly object sync = new object();

        private readonly Dictionary<string, List<JObject>> reservations = new Dictionary<string, List<JObject>>();

        private readonly Dictionary<string, JArray> rooms = new Dictionary<string, JArray>();

        private readonly Dictionary<string, List<JToken>> received = new Dictionary<string, List<JToken>>();

        /// <summary>
        /// Adds a reservation (a JSON object, or an array of them) to the hr_id; one with the
        /// reservation_id of a kept one takes its place.
        /// </summary>
        public void AddReservation(string hrId, string json)
        {
            var token = ParseJson(json);
            lock (this.sync)
            {
                if (!this.reservations.TryGetValue(hrId, out var list))
                {
                    this.reservations[hrId] = list = new List<JObject>();
                }

                foreach (JObject reservation in Objects(token))
                {
                    int index = list.FindIndex(r => r["reservation_id"]?.ToString() == reservation["reservation_id"]?.ToString());
                    if (index >= 0)
                    {
                        list[index] = reservation;
                    }
                    else
                    {
                        list.Add(reservation);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the room list of the hr_id (a JSON array of rooms).
        /// </summary>
        public void SetRooms(string hrId, string json)
        {
            lock (this.sync)
            {
                this.rooms[hrId] = (JArray)ParseJson(json);
            }
        }

        /// <summary>
        /// The bodies of PUT rooms/daily ("daily") or the query arguments of PUT rooms/~ as objects
        /// ("range") sent with the hr_id.
        /// </summary>
        public IList<JToken> Received(string hrId, string kind)
        {
            lock (this.sync)
            {
                return this.received.TryGetValue(hrId + "|" + kind, out var list) ? list.ToList() : new List<JToken>();
            }
        }

        /// <summary>
        /// Reads {"&lt;hr_id&gt;":{"reservations":[...],"rooms":[...]}}.
        /// </summary>
        public override void Load(string path)
        {
            foreach (var property in ((JObject)ParseJson(File.ReadAllText(path))).Properties())
            {
                if (property.Value["reservations"] != null)
                {
                    this.AddReservation(property.Name, property.Value["reservations"].ToString());
                }

                if (property.Value["rooms"] != null)
                {
                    this.SetRooms(property.Name, property.Value["rooms"].ToString());
                }
            }
        }

        /// <inheritdoc />
        protected override void Answer(HttpListenerContext context, string body)
        {
            string path = PathOf(context);
            var query = context.Request.QueryString;
            string hrId = query["hr_id"] ?? string.Empty;

            if (path.EndsWith("/stand-in/reservations"))
            {
                this.AddReservation(hrId, body);
                Reply(context, 200, "{}");
            }
            else if (path.EndsWith("/stand-in/rooms"))
            {
                this.SetRooms(hrId, body);
                Reply(context, 200, "{}");
            }
            else if (path.EndsWith("/stand-in/received"))
            {
                var answer = new JObject(
                    new JProperty("daily", new JArray(this.Received(hrId, "daily"))),
                    new JProperty("range", new JArray(this.Received(hrId, "range"))));
                Reply(context, 200, answer.ToString());
            }
            else if (path.EndsWith("/reservations") && context.Request.HttpMethod == "GET")
            {
                Reply(context, 200, this.Page(hrId, query["per_page"], query["page"], query["from_last_update_date"]).ToString());
            }
            else if (path.EndsWith("/rooms/daily") && context.Request.HttpMethod == "PUT")
            {
                this.Keep(hrId, "daily", ParseJson(body));
                Reply(context, 200, "{}");
            }
            else if (path.EndsWith("/rooms/~") && context.Request.HttpMethod == "PUT")
            {
                var update = new JObject();
                foreach (string key in query.AllKeys.Where(k => k != "token" && k != "hr_id"))
                {
                    update[key] = query[key];
                }

                this.Keep(hrId, "range", update);
                Reply(context, 200, "{}");
            }
            else if (path.EndsWith("/rooms") && context.Request.HttpMethod == "GET")
            {
                lock (this.sync)
                {
                    this.rooms.TryGetValue(hrId, out var list);
                    Reply(context, 200, new JObject(new JProperty("rooms", list ?? new JArray())).ToString());
                }
            }
            else
            {
                Reply(context, 404, "{}");
            }
        }

        /// <summary>
        /// One page (from 1) of the hr_id's reservations updated on or after the given day.
        /// </summary>
        private JObject Page(string hrId, string perPageText, string pageText, string fromText)
        {
            int perPage = int.TryParse(perPageText, out int p) && p > 0 ? p : 15;
            int page = int.TryParse(pageText, out int n) && n > 0 ? n : 1;
            bool hasFrom = DateTime.TryParse(fromText, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime from);
            List<JObject> matching;
            lock (this.sync)
            {
                matching = (this.reservations.TryGetValue(hrId, out var list) ? list : new List<JObject>())
                    .Where(r => !hasFrom
                        || !DateTime.TryParse(r["updated_at"]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime updated)
                        || updated.Date >= from.Date)
                    .ToList();
            }

            return new JObject(
                new JProperty("reservations", new JArray(matching.Skip((page - 1) * perPage).Take(perPage))),
                new JProperty("pages", Math.Max(1, (matching.Count + perPage - 1) / perPage)));
        }

        private void Keep(string hrId, string kind, JToken token)
        {
            lock (this.sync)
            {
                if (!this.received.TryGetValue(hrId + "|" + kind, out var list))
                {
                    this.received[hrId + "|" + kind] = list = new List<JToken>();
                }

                list.Add(token);
            }
        }
    }
}
