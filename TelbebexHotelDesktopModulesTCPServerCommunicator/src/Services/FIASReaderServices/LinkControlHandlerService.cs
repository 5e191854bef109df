/*
 * Recognises link-control records by their two-letter code (LS, LA, LE or LC), with or without a
 * leading start-of-text character, and builds replies for the ones that need one. CanHandleMessage
 * decides whether this handler owns a message. IsLastMessageItem narrows that to link start and
 * link alive. ProceedMessage uses both checks to answer with the same record type, stamped with
 * the current local date and time. Both prefix helpers map the private enum to the text being
 * matched, so adding a record type means extending both switches.
 */
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Unity;
using System;
using System.Threading.Tasks;
using Type = System.Type;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    public class LinkControlHandlerService : IFIASHandlerService
    {
        private readonly IUnityContainer _container;

        public LinkControlHandlerService(IUnityContainer container)
        {
            _container = container;
        }

        public bool CanHandleMessage(string message)
        {
            // Each record type is accepted in both forms, so a message whose framing byte was
            // already stripped still matches. A null message throws on the first StartsWith, and
            // an empty one falls through to false.
            if (message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkStart)) ||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkStart)))
            {
                return true;
            }
            if (message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkAlive)) ||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkAlive)))
            {
                return true;
            }
            if (message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkEnd)) ||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkEnd)))
            {
                return true;
            }
            if (message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkConfiguration)) ||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkConfiguration)))
            {
                return true;
            }
            return false;

        }

        public bool IsLastMessageItem(string message)
        {
            // Only link start and link alive count as complete here. Link end and link
            // configuration pass CanHandleMessage but get no reply from ProceedMessage.
            if (message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkAlive)) ||
                message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkStart)) ||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkAlive))||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkStart)))
            {
                return true;
            }
            return false;
        }

        public async Task<string> ProceedMessage(string message)
        {
            if (IsLastMessageItem(message))
            {
                if (message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkAlive)) ||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkAlive)))
                {
                    // The reply always carries the framing byte, even when the incoming record
                    // lacked it. For example, a link alive received at 09:07:05 yields 0x02, then
                    // LA|DA, then the six-digit yyMMdd date, then |TI090705|.
                    return await Task.FromResult(GetMessageItemFromType(LinkControlMessages.LinkAlive) + "|DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|");
                }
                if (message.StartsWith(GetMessageItemFromType(LinkControlMessages.LinkStart)) ||
                message.StartsWith(GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages.LinkStart)))
                {
                    return await Task.FromResult(GetMessageItemFromType(LinkControlMessages.LinkStart) + "|DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|");
                }
            }

            // This is returned for link end, link configuration and any other text, so callers get
            // an empty reply rather than null.
            return string.Empty;
        }

        private string GetMessageItemFromType(LinkControlMessages type)
        {
            switch (type)
            {
                case LinkControlMessages.LinkStart:
                    // 0x02 is the ASCII start-of-text control character that opens each framed
                    // record.
                    return ((char)0x02) + "LS";
                case LinkControlMessages.LinkAlive:
                    return ((char)0x02) + "LA";
                case LinkControlMessages.LinkEnd:
                    return ((char)0x02) + "LE";
                case LinkControlMessages.LinkConfiguration:
                    return ((char)0x02) + "LC";
                default:
                    return "";
            }
        }
        /// <summary>
        /// This returns the same codes as GetMessageItemFromType without the leading 0x02, for
        /// matching messages that arrive unframed.
        /// </summary>
        private string GetMessageItemFromTypeWithOutStartOfText(LinkControlMessages type)
        {
            switch (type)
            {
                case LinkControlMessages.LinkStart:
                    return "LS";
                case LinkControlMessages.LinkAlive:
                    return "LA";
                case LinkControlMessages.LinkEnd:
                    return "LE";
                case LinkControlMessages.LinkConfiguration:
                    return "LC";
                default:
                    return "";
            }
        }
        private enum LinkControlMessages
        {
            LinkStart,
            LinkAlive,
            LinkEnd,
            LinkConfiguration
        }
    }
}
