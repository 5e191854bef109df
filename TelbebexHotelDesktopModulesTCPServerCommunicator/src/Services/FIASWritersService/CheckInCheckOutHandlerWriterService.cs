/*
 * Pushes check-in, check-out and guest change notifications for a hotel operation to every
 * registered communication point. SendMessageToCommunicationChannels filters by message type and
 * pulls the operation and an optional room out of its loose parameter array. It then starts the
 * matching handler without awaiting it. Each handler builds one pipe-delimited record and sends it
 * to the points one after another, awaiting each send.
 */
using Telbebex.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASWritersService
{
  internal class CheckInCheckOutHandlerWriterService : SynchronizationHandlerService, IFIASHandlerWriterService
  {
    public CheckInCheckOutHandlerWriterService(
      IUnityContainer container,
      IEnumerable<ICommunicationContainer> points) : base(container)
    {
      // A null sequence becomes an empty set, and duplicate points collapse so each one receives a
      // message once.
      _communicationPoints = new HashSet<ICommunicationContainer>(points ?? new List<ICommunicationContainer>());
    }

    private volatile bool isSubscribed = false;

    public bool IsSubscribed => isSubscribed;

    private readonly HashSet<ICommunicationContainer> _communicationPoints;

    private async Task OnOperationGuestChangedHandler(IOperation operation, IRoom oldRoom)
    {
      // The guest is the customer on the first room-type account that is not deleted.
      var message = GenerateGuestChangeMessage(operation.Accounts
          .FirstOrDefault(p=>p.OperationAccountType == Telbebex.Hotel.Core.Common.OperationAccountType.Room && p.Status.Identifier != (int)StatusCodeId.Delete)?.Customer, operation, oldRoom);
      foreach (var point in _communicationPoints)
      {
        await point.SendMessage(message);
      }
    }

    private async Task OnOperationCheckedInHandler(IOperation operation)
    {
      // Reuses the inherited GI answer builder with an STX prefix, then strips every |SF substring
      // from the result.
      var message = GetGIMessageAnswer(operation, operation.OperationItem, () => '\u0002'.ToString());
      message = message.Replace("|SF","");
      foreach (var point in _communicationPoints)
      {
        await point.SendMessage(message);
      }
    }

    private async Task OnOperationCheckedOutHandler(IOperation operation)
    {
      var message = GenerateCheckOutMessage(operation);
      foreach (var point in _communicationPoints)
      {
        await point.SendMessage(message);
      }
    }

    private string GenerateCheckOutMessage(IOperation operation)
    {
      //Format the Check out command
      var sc = string.Empty;
      // Only the room number is sent; if the operation item is not a room, the RN field is left
      // empty.
      sc += $"\u0002GO|RN{((operation.OperationItem as IRoom)?.Number)}|SGN|";
      sc += Environment.NewLine;
      return sc;
    }

    private string GenerateGuestChangeMessage(ICustomer newCustomer, IOperation operation, IRoom oldRoom)
    {
      var splittedCustomerName = newCustomer.Name.Split(' ');
      // Uses the text after the last space as the surname, cut to 39 characters when it is longer
      // than 40.
      var customerLastName = splittedCustomerName.Last().Length > 40 ? splittedCustomerName.Last().Substring(0, 39) : splittedCustomerName.Last();
      var sc = string.Empty;
      sc += $"\u0002GC|G#{operation.Number}"//operation number
            + $"|RN{(operation.OperationItem as IRoom)?.Number}"//room number
            + $"|DA{DateTime.Now:yyMMdd}"
            + $"|TI{DateTime.Now:HHmmss}"
            + $"|RO{oldRoom?.Number ?? (operation.OperationItem as IRoom)?.Number}"
            + $"|GA{operation.CheckinDate ?? operation.FromDate:yyMMddHHmm}"
            + $"|GD{operation.CheckoutDate ?? operation.ToDate:yyMMddHHmm}"
            + $"|DT{operation.CheckoutDate ?? operation.ToDate:HH:mm}"
            + "|"
            + $"GG{(operation?.Accounts?.FirstOrDefault(p=>p.OperationAccountType == Telbebex.Hotel.Core.Common.OperationAccountType.Room && p.Status.Identifier == (int)StatusCodeId.Current)?.MainObjectId ?? 1)}|"
            + $"GN{customerLastName}"
            + "|SGN|";

      sc += Environment.NewLine;
      return sc;
    }

    public void SendMessageToCommunicationChannels(MessageType messageType,params object[] parameters)
    {
      if(!(messageType == MessageType.GuestChangeMessageSent
          || messageType == MessageType.CheckInMessageSent
          || messageType == MessageType.CheckOutMessageSent))
      {
        return;
      }
      // Parameters are matched by type, so their order does not matter; the first IRoom found is
      // treated as the old room.
      var operation = parameters.OfType<IOperation>().FirstOrDefault();
      var room = parameters.OfType<IRoom>().FirstOrDefault();
      // Without an operation, nothing is sent.
      if (object.Equals(operation, default(IOperation)))
      {
        return;
      }
      switch (messageType)
      {
        case MessageType.GuestChangeMessageSent:
          // The task is not awaited, so this method returns before sending finishes, and
          // exceptions from the handler are not observed here.
          OnOperationGuestChangedHandler(operation, room).ConfigureAwait(false);
          break;
        case MessageType.CheckInMessageSent:
          OnOperationCheckedInHandler(operation).ConfigureAwait(false);
          break;
        case MessageType.CheckOutMessageSent:
          OnOperationCheckedOutHandler(operation).ConfigureAwait(false);
          break;
      }
    }
  }
}
