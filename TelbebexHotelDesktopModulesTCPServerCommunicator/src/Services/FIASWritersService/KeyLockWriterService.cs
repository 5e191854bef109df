/*
 * Sends door lock key encoding and key clearing requests to every registered communication point,
 * and never handles incoming messages. SendMessageToCommunicationChannels reacts only to the key
 * write and key clean message types and pulls a FiasKeyServiceOptions object from its parameters.
 * Each request becomes a single pipe-delimited KR or KD record. The record is built from the room,
 * workplace, operation and customer in those options and stamped with the application date and
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASWritersService
{
  public class KeyLockWriterService : IFIASHandlerWriterService
  {
    private IUnityContainer _container;
    private IConfigurationServiceBase _confService;
    private readonly HashSet<ICommunicationContainer> _communicationPoints;

    public KeyLockWriterService(
      IUnityContainer container,
      IEnumerable<ICommunicationContainer> points)
    {
      _container = container;
      _confService = container.Resolve<IConfigurationServiceBase>();
      _communicationPoints = new HashSet<ICommunicationContainer>(points ?? new List<ICommunicationContainer>());
    }


    /// <summary>
    /// Active only when the local door lock setting prints exactly as "True", the string that
    /// bool.ToString gives; any other value, or a missing one, reads as not subscribed.
    /// </summary>
    public bool IsSubscribed => _confService.GetLocalConfiguration(ConfigurationKey.DoorLockConfigurationIsActive)?.ToString() == true.ToString();

    /// <summary>
    /// Declines every incoming message, and ProceedMessage only returns an empty string.
    /// </summary>
    public bool CanHandleMessage(string message)
    {
      return false;
    }

    public bool IsLastMessageItem(string message)
    {
      return true;
    }

    public async Task<string> ProceedMessage(string message)
    {
      return await Task.FromResult(string.Empty);
    }

    public void SendMessageToCommunicationChannels(MessageType messageType, params object[] parameters)
    {
      // Other message types are ignored. The handlers run without being awaited, so this method
      // returns before any send completes.
      switch (messageType)
      {
        case MessageType.KeyWriteRequestMessageSent:
          OnKeyRequestCreate(parameters).ConfigureAwait(false);
          break;
        case MessageType.KeyCleanRequestMessageSent:
          OnKeyRequestDelete(parameters).ConfigureAwait(false);
          break;
      }
    }

    private async Task OnKeyRequestDelete(object[] parameters)
    {
      // Options are found by type anywhere in the parameter array, and the first match is used.
      var options = parameters.OfType<FiasKeyServiceOptions>().FirstOrDefault();
      var message = string.Join("",
          new string[]
          {
            "KD|KC"+options.ProgramingDeviceKeyCoderCode,
            "|RN"+options.Room.Number,
            "|WS"+options.Workplace.Code,
            "|A1"+options.Workplace.KeyCoderIdentifier,
            "|DA"+$"{Telbebex.Core.Common.ApplicationDate.Now.Date:yyMMdd}",
            "|G#"+options.Operation.Number,
            "|TI"+$"{Telbebex.Core.Common.ApplicationDate.Now:HHmmss}",
            "|",
          });
      foreach (var point in _communicationPoints)
      {
        await point.SendMessage(message);
      }
    }

    private async Task OnKeyRequestCreate(object[] parameters)
    {
      var options = parameters.OfType<FiasKeyServiceOptions>().FirstOrDefault();
      var message = string.Join("",
          new string[]
          {
            "KR|K#"+options.KeysCount,
            "|KC"+options.ProgramingDeviceKeyCoderCode,
            "|KT"+GetTypeValue(options.KeyType),
            "|RN"+options.Room.Number,
            "|WS"+options.Workplace.Code,
            "|A1"+options.Workplace.KeyCoderIdentifier,
            "|DA"+$"{Telbebex.Core.Common.ApplicationDate.Now.Date:yyMMdd}",
            "|DT"+$"{(options.Operation.CheckoutDate??options.Operation.ToDate):HH:mm}",
            "|G#"+$"{options.Operation.Number}",
            "|GA"+$"{options.Operation.CheckinDate ?? Telbebex.Core.Common.ApplicationDate.Now:yyMMdd}",
            "|GD"+$"{options.Operation.ToDate.Date:yyMMdd}",
            "|",
            $"GG{(options.GGAccount?.MainObjectId ?? 1)}|",
            "GN"+options.Customer.Name,
            "|TI"+$"{Telbebex.Core.Common.ApplicationDate.Now:HHmmss}",
            "|"
          });
      // Points are sent to one at a time, each send awaited before the next begins.
      foreach (var point in _communicationPoints)
      {
        await point.SendMessage(message);
      }
    }

    private string GetTypeValue(Telbebex.Core.Common.FIASKeyTypeEnum keyType)
    {
      switch (keyType)
      {
        case Telbebex.Core.Common.FIASKeyTypeEnum.NewKey: return "N";
        case Telbebex.Core.Common.FIASKeyTypeEnum.DuplicateKey: return "D";
        case Telbebex.Core.Common.FIASKeyTypeEnum.OneShotKey: return "O";
        // Any unlisted key type is sent as a one-shot key.
        default: return "O";
      }
    }
  }
}
