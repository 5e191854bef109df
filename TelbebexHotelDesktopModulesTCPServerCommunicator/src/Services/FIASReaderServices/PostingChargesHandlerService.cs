/*
 * Answers PS posting messages, with or without a leading U+0002. The message is split on '|', each
 * field is keyed by its first two characters, and known fields are converted into typed values:
 * dates, times, integers, amounts in hundredths, local enums and the room. The reply is a PA
 * answer naming the room, carrying ASOK and stamped with the current date and time.
 * BaseHandlerService supplies the room lookup, the parsing helpers and GetStringValue, and the
 * private enums and lookups translate one-letter codes into this class's own types.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices.BaseServices;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    internal class PostingChargesHandlerService : BaseHandlerService, IFIASHandlerService
    {
        public PostingChargesHandlerService(IUnityContainer container) : base(container)
        {

        }

        /// <summary>
        /// Each field is stored whole, key included, and GetStringValue takes the value out during
        /// conversion. Empty fields and fields shorter than two characters are skipped, and a key
        /// that appears twice makes Dictionary.Add throw. The header field is stored too, under a
        /// key that no case in ConvertValues matches.
        /// </summary>
        public async Task<string> ProceedMessage(string message)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (var macro in message.Split('|').Where(p => !string.IsNullOrEmpty(p)).ToArray())
            {
                if (macro.Length < 2)
                {
                    continue;
                }
                string key = macro.Substring(0, 2);
                result.Add(key, macro);
            }
            await ConvertValues(result);
            return $"{GetMessageItemFromType(ChargeSystemsPostingEnumTypes.PostingAnswer)}|RN{(result["RN"] as IRoom)?.Number}|ASOK|DA{DateTime.Now.ToString("yyMMdd")}|TI{DateTime.Now.ToString("HHmmss")}|";
        }

        /// <summary>
        /// Iterates a copy so that values can be replaced during the loop; keys not listed stay as
        /// the raw field string.
        /// </summary>
        private async Task ConvertValues(Dictionary<string, object> result)
        {
            foreach (var item in result.ToList())
            {
                switch (item.Key)
                {
                    case "DA":
                        result[item.Key] = GetRequestDate(GetStringValue(item));
                        break;
                    case "DD":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "TI":
                    case "DU":
                        result[item.Key] = GetRequestTime(GetStringValue(item));
                        break;
                    case "MA":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "M#":
                        result[item.Key] = GetRequestIntValue(GetStringValue(item));
                        break;
                    case "MP":
                        result[item.Key] = GetRequestIntValue(GetStringValue(item));
                        break;
                    case "PT":
                        result[item.Key] = GetPostingType(GetStringValue(item));
                        break;
                    case "RN":
                        result[item.Key] = await ConvertNumberToRoom(GetStringValue(item));
                        break;
                    case "SO":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "TA":
                        // TA, SC and TP carry amounts in hundredths, so "1250" becomes 12.50m.
                        result[item.Key] = GetRequestIntValue(GetStringValue(item)) / 100.0m;
                        break;
                    case "C#":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "CO":
                        result[item.Key] = GetCreditLimitOverride(GetStringValue(item));
                        break;
                    case "CT":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "CV":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "ID":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "P#":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "PC":
                        result[item.Key] = GetPostingCallType(GetStringValue(item));
                        break;
                    case "PM":
                        result[item.Key] = GetPaymentMethod(GetStringValue(item));
                        break;
                    case "PX":
                        // PX is blanked out rather than kept.
                        result[item.Key] = string.Empty;
                        break;
                    case "SC":
                        result[item.Key] = GetRequestIntValue(GetStringValue(item)) / 100.0m;
                        break;
                    case "ST":
                        result[item.Key] = GetStringValue(item);
                        break;
                    case "T#":
                        result[item.Key] = GetRequestIntValue(GetStringValue(item));
                        break;
                    case "TP":
                        result[item.Key] = GetRequestIntValue(GetStringValue(item)) / 100.0m;
                        break;
                    case "WS":
                        result[item.Key] = GetStringValue(item);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only Y yields true; N and any other value, including empty, yield false.
        /// </summary>
        private bool GetCreditLimitOverride(string v)
        {
            if (v == "Y")
            {
                return true;
            }
            if (v == "N")
            {
                return false;
            }
            return false;
        }

        private object GetPostingCallType(string v)
        {
            if (v == "I")
            {
                return CallRequestType.International;
            }
            if (v == "N")
            {
                return CallRequestType.National;
            }
            return CallRequestType.International;
        }

        /// <summary>
        /// Ignores its argument and returns Cash for any PM value.
        /// </summary>
        private PaymentTypeType GetPaymentMethod(string v)
        {
            return PaymentTypeType.Cash;
        }

        /// <summary>
        /// M, T and C select minibar, telephone and direct charge; unknown codes also fall to
        /// direct charge.
        /// </summary>
        private ServicesRequestTypes GetPostingType(string value)
        {
            if (value == "M")
            {
                return ServicesRequestTypes.MinibarCharge;
            }
            if (value == "T")
            {
                return ServicesRequestTypes.TelephoneCharge;
            }
            if (value == "C")
            {
                return ServicesRequestTypes.DirectCharge;
            }
            return ServicesRequestTypes.DirectCharge;
        }

        /// <summary>
        /// Accepts PS with or without the leading U+0002.
        /// </summary>
        public bool CanHandleMessage(string message)
        {
            if (message.StartsWith(GetMessageItemFromType(ChargeSystemsPostingEnumTypes.PostingSimple)) ||
                message.StartsWith(GetMessageItemWithoutSTFromType(ChargeSystemsPostingEnumTypes.PostingSimple)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every posting is handled as one complete message.
        /// </summary>
        public bool IsLastMessageItem(string message)
        {
            return true;
        }

        /// <summary>
        /// Only PostingSimple, which is accepted, and PostingAnswer, which is sent back, are used
        /// in this class.
        /// </summary>
        private enum ChargeSystemsPostingEnumTypes
        {
            PostingSimple,
            PostingRequest,
            PostingList,
            PostingAnswer,
        }

        /// <summary>
        /// Prefixes with U+0002, used both for matching and as the start of the reply.
        /// </summary>
        private string GetMessageItemFromType(ChargeSystemsPostingEnumTypes type)
        {
            switch (type)
            {
                case ChargeSystemsPostingEnumTypes.PostingAnswer:
                    return "\u0002PA";
                case ChargeSystemsPostingEnumTypes.PostingList:
                    return "\u0002PL";
                case ChargeSystemsPostingEnumTypes.PostingRequest:
                    return "\u0002PR";
                case ChargeSystemsPostingEnumTypes.PostingSimple:
                    return "\u0002PS";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The same prefixes without the start-of-text character.
        /// </summary>
        private string GetMessageItemWithoutSTFromType(ChargeSystemsPostingEnumTypes type)
        {
            switch (type)
            {
                case ChargeSystemsPostingEnumTypes.PostingAnswer:
                    return "PA";
                case ChargeSystemsPostingEnumTypes.PostingList:
                    return "PL";
                case ChargeSystemsPostingEnumTypes.PostingRequest:
                    return "PR";
                case ChargeSystemsPostingEnumTypes.PostingSimple:
                    return "PS";
                default:
                    return string.Empty;
            }
        }

        private enum ServicesRequestTypes
        {
            MinibarCharge,
            TelephoneCharge,
            DirectCharge
        }

        private enum CallRequestType
        {
            International,
            National
        }

        /// <summary>
        /// Reverse of GetPostingType, mapping each charge kind back to its one-letter code.
        /// </summary>
        private string GetMessageItemFromType(ServicesRequestTypes type)
        {
            switch (type)
            {
                case ServicesRequestTypes.MinibarCharge:
                    return "M";
                case ServicesRequestTypes.TelephoneCharge:
                    return "T";
                case ServicesRequestTypes.DirectCharge:
                    return "C";
                default:
                    return string.Empty;
            }
        }
    }
}
