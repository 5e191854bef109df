/*
 * Answers an incoming guest bill request with one bill item line per open charge, followed by a
 * closing balance line. ProceedMessage pulls the room and reservation fields out of the
 * pipe-delimited request and loads the operation by its zero-padded number. It keeps only charges
 * whose account and detail are both in Current status. The two GetMessageItemFromType overloads
 * supply the record prefixes and field tags used both to recognise and parse requests and to build
 * replies, so changing a tag there changes matching and output together.
 */
using Telbebex.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices.BaseServices;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
  internal class BillsRequestHandlerService : BaseHandlerService, IFIASHandlerService
  {
    public BillsRequestHandlerService(IUnityContainer container) : base(container)
    {
    }

    /// <summary>
    /// Matches only when the STX-prefixed bill request tag is at the very start of the message; the
    /// same tag appearing later in the text does not count.
    /// </summary>
    public bool CanHandleMessage(string message)
    {
      if (message.StartsWith(GetMessageItemFromType(GuestBillRequestAndBillItemTypes.BillRequest)))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Each request is treated as complete in a single message, so no further items are waited for.
    /// </summary>
    public bool IsLastMessageItem(string message)
    {
      return true;
    }

    public async Task<string> ProceedMessage(string message)
    {
      var result = string.Empty;

      var operationNumber = GetOperationNumber(message);
      var roomNumber = GetRoomNumber(message);

      var accountDetails = await GetAccountDetailsByRoomAndOperationNumber(operationNumber);
      var sb = new StringBuilder();
      // Read once so that every item line and the balance line carry the same date and time.
      var currentDateTime = DateTime.Now;
      foreach (var item in accountDetails)
      {
        sb.AppendLine(GetMessageItemFromType(GuestBillRequestAndBillItemTypes.BillItem) +
            $"|BD{item.OperationItem.ServiceAndItem.Description}" +
            $"|BI{(int)(((item.CustomPrice ?? item.Price)*item.Quantity+(item.PriceRulesAmount?? 0))*100)}"
            +$"|DC{item.OperationItem.ServiceAndItem.ServiceAndItemId}"
            +$"|G#{operationNumber}"
            + $"|RN{roomNumber}"
            + $"|F#{1}"
            + $"|FDY"
            + $"|DA{currentDateTime:yyMMdd}"
            + $"|TI{currentDateTime:HHmmss}"
            + $"|");
      }
      // The balance sums the same per-item formula over the same details, so BA matches the item
      // totals up to cent truncation; the deferred query is enumerated a second time here.
      sb.AppendLine(GetMessageItemFromType(GuestBillRequestAndBillItemTypes.BillBalance)
          + $"|RN{roomNumber}"
          + $"|G#{operationNumber}"
          + $"|BA{(int)(accountDetails.Sum(p => (p.CustomPrice ?? p.Price)*p.Quantity+(p.PriceRulesAmount??0)) * 100)}"
          + $"|DA{currentDateTime:yyMMdd}"
          + $"|TI{currentDateTime:HHmmss}"
          + $"|");

      result = sb.ToString();

      return result;
    }

    protected string GetOperationNumber(string message)
    {
      var result = message.Split('|')
          .FirstOrDefault(p => p.StartsWith(GetMessageItemFromType(BillRequestComponents.ReservationNumber)));
      result = result.Replace(GetMessageItemFromType(BillRequestComponents.ReservationNumber), string.Empty);
      // Left-pads the reservation number with zeros to ten characters, so G#1234 becomes
      // 0000001234; longer values are kept as they are.
      if (result.Length < 10)
      {
        return $"{new string('0', (10 - result.Length))}{result}";
      }
      return result;
    }

    private string GetRoomNumber(string message)
    {
      var result = message.Split('|')
          .FirstOrDefault(p => p.StartsWith(GetMessageItemFromType(BillRequestComponents.RoomNumber)));
      result = result.Replace(GetMessageItemFromType(BillRequestComponents.RoomNumber), string.Empty);

      return result;
    }

    /// <summary>
    /// Only the operation number is used for the lookup. The result is a deferred LINQ query over
    /// the loaded operation and is re-evaluated each time it is enumerated.
    /// </summary>
    private async Task<IEnumerable<IOperationAccountDetail>> GetAccountDetailsByRoomAndOperationNumber(string operationNumber)
    {
      //Get Operation and Accounts by number and status
      var operationService = _container.Resolve<IOperationsDatabaseService>();
      var operation = await operationService.GetOperationByNumber(operationNumber);

      var accountDetails = operation.Accounts
          .Where(p => p.Status.Identifier == (int)StatusCodeId.Current)
          .SelectMany(p => p.AccountDetails.Where(pint=>pint.Status.Identifier == (int)StatusCodeId.Current));
      return accountDetails;
    }

    private string GetMessageItemFromType(GuestBillRequestAndBillItemTypes type)
    {
      switch (type)
      {
        case GuestBillRequestAndBillItemTypes.BillRequest: return "\u0002XR";
        case GuestBillRequestAndBillItemTypes.BillItem: return "\u0002XI";
        case GuestBillRequestAndBillItemTypes.BillBalance: return "\u0002XB";
        case GuestBillRequestAndBillItemTypes.CheckoutRequest: return "\u0002XC";
        // Unknown values yield an empty prefix, and an empty prefix passes StartsWith for any
        // message.
        default: return "";
      }
    }
    private string GetMessageItemFromType(BillRequestComponents type)
    {
      switch (type)
      {
        case BillRequestComponents.RoomNumber: return "RN";
        case BillRequestComponents.ReservationNumber: return "G#";
        case BillRequestComponents.Date: return "DA";
        case BillRequestComponents.Time: return "TI";
        default: return "";
      }
    }



    private enum GuestBillRequestAndBillItemTypes
    {
      BillRequest,
      BillItem,
      BillBalance,
      CheckoutRequest
    }

    private enum BillRequestComponents
    {
      ReservationNumber,
      RoomNumber,
      Date,
      Time
    }
  }
}
