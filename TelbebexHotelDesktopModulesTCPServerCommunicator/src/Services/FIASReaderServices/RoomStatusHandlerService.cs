/*
 * Applies maid-status changes from RE messages that start with U+0002. It reads the RN component
 * to find the room and reads the RS component as a numeric maid status. For the codes it maps, it
 * adds that status to the room's current status and stores the result. No reply is ever sent,
 * because every path returns an empty string. Room lookup comes from BaseHandlerService, status
 * combination from IRoomsService and persistence from IRoomsDatabaseService.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices.BaseServices;
using Unity;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    internal class RoomStatusHandlerService : BaseHandlerService, IFIASHandlerService
    {
        /// <summary>
        /// RE is the message header that CanHandleMessage checks; RS marks the component that
        /// carries the maid status.
        /// </summary>
        private enum RoomDataTypes
        {
            RoomEquipmentStatus,
            RoomCleaningStatus,
        }

        /// <summary>
        /// Encoded as the codes 1 to 6 by GetMessageItemFromType below.
        /// </summary>
        private enum RoomMaidStatusTypes
        {
            DirtyVacant,
            DirtyOccupied,
            CleanVacant,
            CleanOccupied,
            InspectedVacant,
            InspectedOccupied,
        }

        public RoomStatusHandlerService(IUnityContainer container) : base(container)
        {

        }

        public async Task<string> ProceedMessage(string message)
        {
            // Components are matched by prefix, and the first match wins.
            string[] messageComponents = message.Split('|');
            IRoomsDatabaseService roomsDbService = _container.Resolve<IRoomsDatabaseService>();
            IRoomsService roomsService = _container.Resolve<IRoomsService>();
            // Replace removes every "RN" in the component, not only the leading one; the room must
            // be found, because its MainObjectId is read next.
            IRoom room = await ConvertNumberToRoom(messageComponents.FirstOrDefault(p =>
                                        p.StartsWith("RN"))?.Replace("RN", ""));
            // The room is loaded before the status is checked, so this lookup runs even when the
            // status is then ignored.
            var roomObject = await roomsDbService.GetRoomByMainObjectId(room.MainObjectId);
            RoomStatusTypes? status = GetStatusComponent(messageComponents.FirstOrDefault(p =>
                                        p.StartsWith(GetMessageItemFromType(RoomDataTypes.RoomCleaningStatus)))?.Replace(GetMessageItemFromType(RoomDataTypes.RoomCleaningStatus), ""));
            if (status == null)
            {
                return string.Empty;
            }
            // AddStatus receives the room's current RoomStatus and the mapped value, and its
            // result is what ChangeRoomStatus stores.
            var newStatus = roomsService.AddStatus(roomObject.RoomStatus, status.Value);
            roomsDbService.ChangeRoomStatus(roomObject, newStatus);
            return string.Empty;
        }

        /// <summary>
        /// Codes 1 and 2 (dirty) map to NeedsCleaning and 3 and 4 (clean) to Undone. Codes 5 and 6,
        /// any other code and a missing RS component (null) give null, which leaves the room
        /// unchanged. Example: RS2 gives NeedsCleaning.
        /// </summary>
        private RoomStatusTypes? GetStatusComponent(string componentValue)
        {
            if (componentValue == GetMessageItemFromType(RoomMaidStatusTypes.CleanOccupied))
            {
                return RoomStatusTypes.Undone;
            }
            if (componentValue == GetMessageItemFromType(RoomMaidStatusTypes.CleanVacant))
            {
                return RoomStatusTypes.Undone;
            }
            if (componentValue == GetMessageItemFromType(RoomMaidStatusTypes.DirtyOccupied))
            {
                return RoomStatusTypes.NeedsCleaning;
            }
            if (componentValue == GetMessageItemFromType(RoomMaidStatusTypes.DirtyVacant))
            {
                return RoomStatusTypes.NeedsCleaning;
            }
            if (componentValue == GetMessageItemFromType(RoomMaidStatusTypes.InspectedOccupied))
            {
                return null;
            }
            if (componentValue == GetMessageItemFromType(RoomMaidStatusTypes.InspectedVacant))
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Only the RE form prefixed with U+0002 is accepted.
        /// </summary>
        public bool CanHandleMessage(string message)
        {
            if (message.StartsWith(GetMessageItemFromType(RoomDataTypes.RoomEquipmentStatus)))
            {
                return true;
            }
            return false;
        }

        public bool IsLastMessageItem(string message)
        {
            return true;
        }

        /// <summary>
        /// RE carries the start-of-text character because it is matched against the start of the
        /// whole message; RS has none because it is matched against a single component after
        /// splitting.
        /// </summary>
        private string GetMessageItemFromType(RoomDataTypes type)
        {
            switch (type)
            {
                case RoomDataTypes.RoomEquipmentStatus:
                    return "\u0002RE";
                case RoomDataTypes.RoomCleaningStatus:
                    return "RS";
                default:
                    return string.Empty;
            }
        }

        private string GetMessageItemFromType(RoomMaidStatusTypes type)
        {
            switch (type)
            {
                case RoomMaidStatusTypes.CleanOccupied:
                    return "4";
                case RoomMaidStatusTypes.CleanVacant:
                    return "3";
                case RoomMaidStatusTypes.DirtyOccupied:
                    return "2";
                case RoomMaidStatusTypes.DirtyVacant:
                    return "1";
                case RoomMaidStatusTypes.InspectedOccupied:
                    return "6";
                case RoomMaidStatusTypes.InspectedVacant:
                    return "5";
                default:
                    return string.Empty;
            }
        }
    }
}
