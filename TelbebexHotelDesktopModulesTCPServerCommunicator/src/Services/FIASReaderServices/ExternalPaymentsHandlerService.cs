/*
 * Handles BI messages that report a paid bill. It splits the pipe-separated message into fields
 * keyed by their first two characters and converts the known ones into a room, an operation, an
 * amount and a payment type. It then spreads the amount as new payments over the operation's
 * current account details and saves them. CanHandleMessage and ProceedMessage test the same two
 * prefixes: BI either bare or after the start-of-text character U+0002. A successful save is
 * answered with an LA line stamped with the current date and time, and a skipped or failed message
 * yields an empty string. The container, room lookup and date and time parsing come from
 * BaseHandlerService.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices.BaseServices;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    internal class ExternalPaymentsHandlerService : BaseHandlerService, IFIASHandlerService
    {
        #region Initializations

        /// <summary>
        /// Message kinds this handler accepts; GetMessageItemFromType and
        /// GetMessageItemFromTypeAndMessageStart map them to their wire prefixes.
        /// </summary>
        private enum ExternalPaymentsSyncMessages
        {
            BillPaidItem,
        }

        /// <summary>
        /// Link control kinds; only LinkAlive is used here, as the prefix of the reply.
        /// </summary>
        private enum LinkControlMessages
        {
            LinkStart,
            LinkAlive,
            LinkEnd,
            LinkConfiguration,
        }

        #endregion

        #region Constructors

        public ExternalPaymentsHandlerService(IUnityContainer container) : base(container)
        {

        }

        #endregion

        /// <summary>
        /// True when the message starts with BI, bare or after U+0002; ProceedMessage repeats the
        /// same test before doing any work.
        /// </summary>
        public bool CanHandleMessage(string message)
        {
            if (message.StartsWith(GetMessageItemFromType(ExternalPaymentsSyncMessages.BillPaidItem)) ||
                message.StartsWith(GetMessageItemFromTypeAndMessageStart(ExternalPaymentsSyncMessages.BillPaidItem)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each payment message is complete on its own, so it is always reported as the last item.
        /// </summary>
        public bool IsLastMessageItem(string message)
        {
            return true;
        }

        public async Task<string> ProceedMessage(string message)
        {
            // Stays empty unless the save succeeds, so an ignored or failed message gets an empty
            // reply.
            string resultMessage = string.Empty;
            if (message.StartsWith(GetMessageItemFromType(ExternalPaymentsSyncMessages.BillPaidItem)) ||
                message.StartsWith(GetMessageItemFromTypeAndMessageStart(ExternalPaymentsSyncMessages.BillPaidItem)))
            {
                try
                {
                    // A repeated field key, or a missing RN, G# or BA field, throws here or on the
                    // next lines and ends in the catch block with an empty reply.
                    var keysValuesData = await GenerateKeysValuesData(message);
                    IRoom room = keysValuesData["RN"] as IRoom;
                    IOperation operation = keysValuesData["G#"] as IOperation;
                    // BA is the amount still to allocate; a zero amount, or a room or operation
                    // that was not found, skips the message without touching the database.
                    decimal paymentAmountLeft = (keysValuesData["BA"] as decimal?) ?? 0.00m;
                    if (paymentAmountLeft == 0.00m || room == null || operation == null)
                    {
                        return string.Empty;
                    }
                    IOperationsDatabaseService databaseService = _container.Resolve<IOperationsDatabaseService>();
                    // Reloads the operation with its documents so that Accounts, AccountDetails
                    // and Payments can be walked and changed through this database service.
                    operation = await databaseService.GetContextOperationIncludingDocumentsAsync(operation);
                    // Walks only details whose own status and whose account's status are Current,
                    // in the order they are returned, paying them greedily until the amount is
                    // used up; any part of BA larger than what all these details still owe is not
                    // posted.
                    foreach (var operationAccountDetail in operation.Accounts.Where(p => p.Status.Identifier == (int)StatusCodeId.Current).SelectMany(p => p.AccountDetails).Where(p => p.Status.Identifier == (int)StatusCodeId.Current))
                    {
                        // Outstanding balance of the detail: unit price (the custom price if set)
                        // times quantity, plus the price-rule amount, minus signed current
                        // payments. Example: price 20, quantity 3, rules 5, current payments 25
                        // gives 40.
                        decimal detailLeftAmount = (operationAccountDetail.CustomPrice ?? operationAccountDetail.Price) * operationAccountDetail.Quantity +
                            (operationAccountDetail.PriceRulesAmount ?? 0.00m) - operationAccountDetail.Payments
                            .Where(p => p.Status.Identifier == (int)StatusCodeId.Current)
                            .Sum(p => p.Amount * p.Sign);
                        // Example with BA 150 and details owing 100 then 80: the first detail gets
                        // 100 through the else branch, leaving 50; the second owes 80, which is at
                        // least 50, so it gets 50 and the loop stops.
                        if (detailLeftAmount >= paymentAmountLeft)
                        {
                            // PT is optional; without it, or if it did not convert, the payment
                            // type is the enum default.
                            var payment = GeneratePayment(paymentAmountLeft, keysValuesData.ContainsKey("PT") ? (keysValuesData["PT"] as PaymentTypeType?).GetValueOrDefault() : default(PaymentTypeType));
                            
                            // The payment is registered with the payment service before its
                            // currency is set and before it is linked to the detail; nothing is
                            // written until SaveChangesAsync after the loop.
                            databaseService.CreateService<IOperationPaymentDatabaseService>().AddPayment(payment);
                            payment.Currency = await databaseService.CreateService<ICurrencyDatabaseService>().GetDefaultCurrencyAsync();

                            operationAccountDetail.Payments.Add(payment);
                            payment.OperationAccountDetail = operationAccountDetail;
                            break;
                        }
                        else if (detailLeftAmount > 0.00m)
                        {
                            // The detail owes less than what is left, so it is paid off completely
                            // and the rest carries to the next detail; fully paid or overpaid
                            // details, with a balance of zero or less, get nothing.
                            var payment = GeneratePayment(detailLeftAmount, keysValuesData.ContainsKey("PT") ? (keysValuesData["PT"] as PaymentTypeType?).GetValueOrDefault() : default(PaymentTypeType));
                            databaseService.CreateService<IOperationPaymentDatabaseService>().AddPayment(payment);
                            payment.Currency = await databaseService.CreateService<ICurrencyDatabaseService>().GetDefaultCurrencyAsync();

                            operationAccountDetail.Payments.Add(payment);
                            payment.OperationAccountDetail = operationAccountDetail;
                            paymentAmountLeft -= detailLeftAmount;
                        }
                    }
                    // Persists every payment created in the loop in one call.
                    await databaseService.SaveChangesAsync();
                    // The reply has the form LA|DAyyMMdd|TIHHmmss| using local time.
                    resultMessage = $"{GetMessageItemFromType(LinkControlMessages.LinkAlive)}|DA{DateTime.Now.ToString("yyMMdd")}|TI{DateTime.Now.ToString("HHmmss")}|";
                }
                catch (Exception ex)
                {
                    // The error is only written to the console; resultMessage is still empty, so
                    // the caller gets an empty reply.
                    Console.WriteLine(string.Format("UnhandledException in {0}: {1} \n {2}", this.GetType(), ex.Message, ex.StackTrace));
                }
            }
            return resultMessage;
        }

        /// <summary>
        /// Creates a payment from the container with the given amount and type, the current local
        /// time, rate 1 and sign 1, so it is subtracted as a positive amount in the balance formula
        /// above; the caller sets its currency and detail.
        /// </summary>
        private IOperationPayment GeneratePayment(decimal amount, PaymentTypeType type)
        {
            var payment = _container.Resolve<IOperationPayment>();
            payment.Amount = amount;
            payment.Date = DateTime.Now;
            payment.Rate = 1.00m;
            payment.Sign = 1;
            payment.Type = type;
            payment.PaymentType = PaymentType.Outcoming;
            return payment;
        }

        /// <summary>
        /// Splits on '|', drops blank fields and the BI header, and maps each remaining field's
        /// first two characters to the rest; fields shorter than two characters or with an empty
        /// value are skipped. Example: "BI|RN101|BA12.50|" gives RN to "101" and BA to "12.50"
        /// before conversion. A blank message returns null.
        /// </summary>
        private async Task<IDictionary<string, object>> GenerateKeysValuesData(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return null;
            }
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (var macro in message.Split('|').Where(p => !string.IsNullOrWhiteSpace(p)))
            {
                if (macro.StartsWith(GetMessageItemFromType(ExternalPaymentsSyncMessages.BillPaidItem)) ||
                    macro.StartsWith(GetMessageItemFromTypeAndMessageStart(ExternalPaymentsSyncMessages.BillPaidItem)))
                {
                    continue;
                }
                if (macro.Length < 2)
                {
                    continue;
                }
                string key = macro.Substring(0, 2);
                string value = macro.Substring(2);
                if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }
                result.Add(key, value);
            }
            await ConvertValues(result);
            return result;
        }

        /// <summary>
        /// Replaces values in place for known keys, iterating a ToList copy because assigning into
        /// the dictionary while enumerating it would invalidate the enumerator; unknown keys stay
        /// as strings.
        /// </summary>
        private async Task ConvertValues(Dictionary<string, object> result)
        {
            foreach (var item in result.ToList())
            {
                switch (item.Key)
                {
                    case "DA":
                        result[item.Key] = GetRequestDate(item.Value.ToString());
                        break;
                    case "TI":
                        result[item.Key] = GetRequestTime(item.Value.ToString());
                        break;
                    case "G#":
                        result[item.Key] = await GetOperation(item.Value.ToString());
                        break;
                    case "FN":
                        result[item.Key] = item.Value.ToString();
                        break;
                    case "RN":
                        result[item.Key] = await ConvertNumberToRoom(item.Value.ToString());
                        break;
                    case "BA":
                        result[item.Key] = GetRequestDecimalValue(item.Value.ToString());
                        break;
                    case "PT":
                        result[item.Key] = ConvertFromPaymentType(item.Value.ToString());
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Looks up the operation by the G# text; if this yields null, ProceedMessage skips the
        /// message.
        /// </summary>
        private async Task<IOperation> GetOperation(string v)
        {
            var databaseService = _container.Resolve<IOperationsDatabaseService>();
            return await databaseService.GetOperationByNumber(v);
        }

        /// <summary>
        /// Bare prefix used in matching.
        /// </summary>
        private string GetMessageItemFromType(ExternalPaymentsSyncMessages type)
        {
            switch (type)
            {
                case ExternalPaymentsSyncMessages.BillPaidItem:
                    return "BI";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The same prefix preceded by U+0002, for messages that still carry the start-of-text
        /// character.
        /// </summary>
        private string GetMessageItemFromTypeAndMessageStart(ExternalPaymentsSyncMessages type)
        {
            switch (type)
            {
                case ExternalPaymentsSyncMessages.BillPaidItem:
                    return "\u0002BI";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rewrites both '.' and ',' to GlobalVariables.seperator so that Convert.ToDecimal, which
        /// parses with the current culture, accepts either separator; text that is still not a
        /// number throws and reaches the catch in ProceedMessage.
        /// </summary>
        private decimal GetRequestDecimalValue(string v)
        {
            return Convert.ToDecimal(v.Replace(".", GlobalVariables.seperator).Replace(",", GlobalVariables.seperator));
        }

        /// <summary>
        /// C, B and BC map to Cash, Card and Voucher; any other code falls back to the enum
        /// default.
        /// </summary>
        private PaymentTypeType ConvertFromPaymentType(string v)
        {
            switch (v)
            {
                case "C":
                    return PaymentTypeType.Cash;
                case "B":
                    return PaymentTypeType.Card;
                case "BC":
                    return PaymentTypeType.Voucher;
                default:
                    return default(PaymentTypeType);
            }
        }

        /// <summary>
        /// Wire prefixes for link control messages; only LA is built in this class.
        /// </summary>
        private string GetMessageItemFromType(LinkControlMessages type)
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
                    return string.Empty;
            }
        }
    }
}
