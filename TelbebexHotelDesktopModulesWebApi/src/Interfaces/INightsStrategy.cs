/*
 * Contract that maps an IOperation to a list of NightInfo records.
 */
using System.Collections.Generic;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces
{
    internal interface INightsStrategy
    {
        List<NightInfo> GetNights(IOperation operation);
    }
}
