/*
 * Lists the nights an operation occupies, each as a date plus an optional room id. A blocking
 * operation gets one night per whole day in its range. Any other operation takes its nights from
 * account details with status 3 that reserve an item, ordered by date.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using System.Collections.Generic;
using System.Linq;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Common;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Helpers
{
    internal class DefaultNightsStrategy : INightsStrategy
    {
        public List<NightInfo> GetNights(IOperation operation)
        {
            // With FromDate on day 1 and ToDate on day 4, Days is 3, so nights fall on days 1, 2
            // and 3. Partial days are truncated. RoomId is null when the item is not a room.
            if (operation is IBlockingOperation)
            {
                return Enumerable.Range(0, (operation.ToDate - operation.FromDate).Days)
                    .Select(offset => new NightInfo()
                    {
                        Date = operation.FromDate.AddDays(offset),
                        RoomId = (operation.OperationItem as IRoom)?.MainObjectId
                    })
                .ToList();
            }

            // If Accounts is null, the result is null rather than an empty list.
            return operation.Accounts?
                .SelectMany(a => a.AccountDetails)
                .Where(d => d.StatusId == 3 && d.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.ReserveItem)
                .OrderBy(ad => ad.Date)
                .Select(d => new NightInfo()
                {
                    Date = d.Date,
                    RoomId = (d.OperationItem as IRoom)?.MainObjectId
                })
                .ToList();
        }
    }
}
