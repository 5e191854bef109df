/*
 * Provides shared parsing helpers for handlers: fixed-width digit strings become dates, birth
 * dates and times, numeric text becomes an int, a room number is matched against rooms fetched
 * from a service resolved out of the Unity container, and a key prefix is stripped from a value's
 * text.
 */
using Telbebex.Hotel.Core.Interfaces.Services;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices.BaseServices
{
    class BaseHandlerService
    {
        protected readonly IUnityContainer _container;

        public BaseHandlerService(IUnityContainer container)
        {
            _container = container;
        }

        protected DateTime GetRequestDate(string value)
        {
            // Two-digit years map into 2000–2099, so "240315" gives 2024-03-15.
            int centuryCorrection = 2000;
            return new DateTime(int.Parse(value.Substring(0, 2)) + centuryCorrection,
                                int.Parse(value.Substring(2, 2)),
                                int.Parse(value.Substring(4, 2)));
        }

        protected DateTime GetRequestBirthDateDate(string value)
        {
            // Expects eight digits as year, month, day: "19851207" gives 1985-12-07; shorter input
            // makes Substring throw.
            return new DateTime(int.Parse(value.Substring(0, 4)),
                                int.Parse(value.Substring(4, 2)),
                                int.Parse(value.Substring(6, 2)));
        }

        protected TimeSpan GetRequestTime(string value)
        {
            // Hours, minutes, seconds: "143005" gives 14:30:05.
            return new TimeSpan(int.Parse(value.Substring(0, 2)),
                                int.Parse(value.Substring(2, 2)),
                                int.Parse(value.Substring(4, 2)));
        }

        protected int GetRequestIntValue(string v)
        {
            // A null string yields 0, while non-numeric text throws FormatException.
            return Convert.ToInt32(v);
        }

        protected async Task<Telbebex.Hotel.Core.Interfaces.Model.IRoom> ConvertNumberToRoom(string value)
        {
            var roomDataService = _container.Resolve<IRoomsDatabaseService>();
            // Every call loads all rooms, and the result is null when no number matches exactly.
            var rooms = await roomDataService.GetAllRoomsAsync(CancellationToken.None);

            return rooms.FirstOrDefault((p) => p.Number == value);
        }

        protected string GetStringValue(KeyValuePair<string, object> pair)
        {
            // With key "RN" and value "RN101" this returns "101"; a value without the prefix comes
            // back unchanged.
            if (pair.Value.ToString().StartsWith(pair.Key))
                return pair.Value.ToString().Substring(pair.Key.Length, pair.Value.ToString().Length - pair.Key.Length);
            else
                return pair.Value.ToString();
        }
    }
}
