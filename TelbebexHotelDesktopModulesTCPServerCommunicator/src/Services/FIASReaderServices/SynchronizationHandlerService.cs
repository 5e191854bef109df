using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    /// <summary>
    /// Class that implements the logic for handling messages for database synchronization.
    /// </summary>
    internal class SynchronizationHandlerService : IFIASHandlerService
    {
        protected readonly IUnityContainer _container;

        /// <summary>
        /// Backing field for Countries; stays null until the first lookup and is never refreshed
        /// afterwards.
        /// </summary>
        private IEnumerable<ICountry> countries;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationHandlerService"/> class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        public SynchronizationHandlerService(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Loads all countries from the database service on first access and returns the same
        /// sequence on later calls.
        /// </summary>
        private IEnumerable<ICountry> Countries
        {
            get
            {
                if (countries == null)
                {
                    countries = _container.Resolve<ICountriesDatabaseService>().GetAllCountries();
                }

                return countries;
            }
        }

        /// <summary>
        /// Message kinds mapped to the two-letter codes "DR", "DS" and "DE" by
        /// GetMessageItemFromType.
        /// </summary>
        private enum DatabaseResyncMessages
        {
            DatabaseResyncRequest,
            DatabaseResyncStart,
            DatabaseResyncEnd
        }

        /// <summary>
        /// Determines whether this instance can handle the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if this instance can handle the message, otherwise <c>false</c>.
        /// </returns>
        public bool CanHandleMessage(string message)
        {
            return message.StartsWith(GetMessageItemFromType(DatabaseResyncMessages.DatabaseResyncRequest)) ||
                          message.StartsWith(GetMessageItemFromTypeAndMessageStart(DatabaseResyncMessages.DatabaseResyncRequest));
        }

        /// <summary>
        /// Determines whether the specified message is the last message item.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if the specified message is last message item; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLastMessageItem(string message)
        {
            return message.StartsWith(GetMessageItemFromType(DatabaseResyncMessages.DatabaseResyncRequest)) ||
                   message.StartsWith(GetMessageItemFromType(DatabaseResyncMessages.DatabaseResyncEnd))||
                   message.StartsWith(GetMessageItemFromTypeAndMessageStart(DatabaseResyncMessages.DatabaseResyncRequest)) ||
                   message.StartsWith(GetMessageItemFromTypeAndMessageStart(DatabaseResyncMessages.DatabaseResyncEnd));
        }

        /// <summary>
        /// Proceeds the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>The result of parsing the message.</returns>
        public async Task<string> ProceedMessage(string message)
        {
            var resultMessage = string.Empty;

            // Any other message yields an empty string, since resultMessage is only filled inside
            // this branch.
            if (message.StartsWith(GetMessageItemFromType(DatabaseResyncMessages.DatabaseResyncRequest)) ||
                message.StartsWith(GetMessageItemFromTypeAndMessageStart(DatabaseResyncMessages.DatabaseResyncRequest)))
            {
                var addSpecialSymbolForStartOfMessage = false;

                if (message.StartsWith(GetMessageItemFromTypeAndMessageStart(DatabaseResyncMessages.DatabaseResyncRequest)))
                {
                    addSpecialSymbolForStartOfMessage = true;
                }

                // Evaluated per record so that every line of the reply, not just the header,
                // repeats the prefix style of the request.
                Func<string> startSelector = () => addSpecialSymbolForStartOfMessage ? "\u0002" :
                                                                                       string.Empty;

                DateTime requestDateTime = GetRequestDateTime(message);

                // The DS header echoes the request's own date and time, formatted back as yyMMdd
                // and HHmmss, e.g. TI083015 comes back as TI083015.
                resultMessage += startSelector() + GetMessageItemFromType(DatabaseResyncMessages.DatabaseResyncStart) +
                                 "|DA" + requestDateTime.ToString("yyMMdd") +
                                 "|TI" + requestDateTime.ToString("HHmmss") + "|";

                resultMessage += Environment.NewLine;

                // Operation and free-room records each end with a newline, so the DE trailer
                // follows on its own line without adding one here.
                resultMessage += await GetOperationsData(requestDateTime, startSelector);

                // The DE trailer uses DateTime.Now rather than the request time, and no newline is
                // appended after it.
                resultMessage += startSelector() + GetMessageItemFromType(DatabaseResyncMessages.DatabaseResyncEnd) +
                                 "|DA" + DateTime.Now.ToString("yyMMdd") +
                                 "|TI" + DateTime.Now.ToString("HHmmss") + "|";
            }

            return resultMessage;
        }

        /// <summary>
        /// Starts from the full room list and removes each room covered by a listed operation;
        /// whatever remains is reported as free with GO records after the GI records.
        /// </summary>
        private async Task<string> GetOperationsData(DateTime dateTime, Func<string> startSelector)
        {
            var resultMessage = string.Empty;

            // Reads the checkout time from the database configuration; only its time of day is
            // later passed to the operations query.
            string checkoutString = _container.Resolve<IConfigurationServiceBase>().GetDatabaseConfigurationWithoutUser(ConfigurationKey.CheckoutTime);

            // Parses the setting with an "HH:mm" short time pattern; when the setting is null,
            // 11:00 on the default date is used instead.
            var checkoutTime = checkoutString != null ? Convert.ToDateTime(checkoutString, new DateTimeFormatInfo { ShortTimePattern = "HH:mm" }) : default(DateTime).AddHours(11);

            var rooms = (await _container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync(CancellationToken.None)).ToList();
            // Operations are queried for the request date and checkout time; the rooms list was
            // materialized with ToList so entries can be removed while iterating operations.
            var operations = await _container.Resolve<IOperationsDatabaseService>().GetAllOperationsAsync(dateTime, checkoutTime.TimeOfDay, CancellationToken.None);
            foreach (var operation in operations)
            {
                // Only states 0, 1, 3 and 6 are reported, the same set GetOpertionTypeMessage maps
                // to "R", "A" and "B"; other states are skipped and their rooms stay in the free
                // list.
                if (operation.State.Identifier == 3 ||
                    operation.State.Identifier == 1 ||
                    operation.State.Identifier == 0 ||
                    operation.State.Identifier == 6)
                {
                    // Find the reservation item of the operation for the requested date
                    var operationReservation = operation.Accounts?.SelectMany(p => p.AccountDetails).FirstOrDefault(p => p.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.ReserveItem &&
                                                                                                                         p.Date.Date == dateTime.Date);

                    // No reserve-item account detail exists for the requested date.
                    if (operationReservation == null)
                    {
                        // On the operation's end date, non-blocking operations fall back to the
                        // reserve item of the previous day, so a stay ending on the requested date
                        // still finds its reservation.
                        if (dateTime.Date == operation.ToDate.Date && !(operation is IBlockingOperation))
                        {
                            operationReservation = operation.Accounts?.SelectMany(p => p.AccountDetails)
                                                                      .FirstOrDefault(p => p.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.ReserveItem && p.Date.Date == dateTime.Date.AddDays(-1));
                        }
                    }

                    // With no reservation found, the operation is written as a blocking record
                    // without guest data.
                    if (operationReservation == null)
                    {
                        // Removes the operation's own item if it is a room; a non-room item casts
                        // to null and leaves the list unchanged.
                        rooms.Remove(operation.OperationItem as IRoom);

                        // Blocking operation
                        if (operation.OperationItem is IRoom)
                        {
                            resultMessage += GetGIMessageAnswerBlockingOperation(operation, operation.OperationItem, startSelector);
                            resultMessage += Environment.NewLine;
                        }
                    }
                    else
                    {
                        // Here the room comes from the reservation detail, which is removed from
                        // the free list even if the operation's own item is not a room.
                        rooms.Remove(operationReservation.OperationItem as IRoom);

                        if (operation.OperationItem is IRoom)
                        {
                            // A GI record is written only when the operation's item is a room,
                            // because the record builders cast it to IRoom.
                            resultMessage += GetGIMessageAnswer(operation, operation.OperationItem, startSelector);
                            resultMessage += Environment.NewLine;
                        }
                    }
                }
            }

            foreach (var room in rooms)
            {
                resultMessage += startSelector() + "GO|RN" + room.Number + "|SGN|SF|";
                resultMessage += Environment.NewLine;
            }

            return resultMessage;
        }

        /// <summary>
        /// Builds a full GI record from the room account's customer, the operation's charges and
        /// payments, and the room.
        /// </summary>
        protected string GetGIMessageAnswer(IOperation operation, IOperationItem detail, Func<string> startSelector)
        {
            // The customer data all come from the first account of type Room.
            var operationAccount = operation.Accounts.FirstOrDefault(p => p.OperationAccountType == OperationAccountType.Room);

            // The name is split on single spaces: the first token becomes the first name, the last
            // token the last name.
            var customername = operationAccount.Customer.Name.Split(' ');

            // A part longer than 40 characters is cut to its first 39 characters.
            var customerLastName = customername.Last().Length > 40 ? customername.Last().Substring(0, 39) : customername.Last();
            var customerFirstName = customername.First().Length > 40 ? customername.First().Substring(0, 39) : customername.First();

            // With three or more tokens, the second token is appended to the first name, e.g. "A B
            // C" gives GF "A B" and GN "C"; tokens after the second are not included.
            if (customername.Length > 2)
            {
                customerFirstName += " ";
                // The middle token is cut so that it is at most 40 characters minus the last
                // name's length.
                customerFirstName += customername[1].Length > 40 - customerLastName.Length ? customername[1].Substring(0, 40 - customerLastName.Length) : customername[1];
            }

            // Any gender other than Male is sent as "F".
            var gender = operationAccount.Customer.Gender == GenderType.Male ? "M" : "F";

            var identityDocument = GetIdentityDocumenTypeMessage(operationAccount.Customer.IdentityDocuments);
            var operationTypeMessage = GetOpertionTypeMessage(operation.State);

            // Uses the room's own capacity, or the room type's maximum number of people when the
            // capacity is zero.
            var roomCapacity = (detail as IRoom).Capacity != 0 ? (detail as IRoom).Capacity.ToString() : detail.ServiceAndItem.RoomTypeSchema.MaxNumberOfPeople.ToString();

            // Charges are non-prepayment items with status 3, each price times quantity plus its
            // price-rule amount, as the bills count them; a custom price overrides the list price.
            var totalAmount = operation.Accounts.SelectMany(p => p.AccountDetails)
                               .Where(p => p.Prepayment == null && p.StatusId == 3)
                               .Sum(p => (p.CustomPrice ?? p.Price) * p.Quantity + (p.PriceRulesAmount ?? 0.00m));

            // Prepayments count as paid by their absolute price, again only for status 3.
            var totalPayment = operation.Accounts.SelectMany(p => p.AccountDetails)
                               .Where(p => p.Prepayment != null && p.StatusId == 3)
                               .Sum(p => Math.Abs(p.Price));

            // Adds personal payments with status 3 recorded against the non-prepayment details.
            totalPayment += operation.Accounts.SelectMany(p => p.AccountDetails)
                               .Where(p => p.Prepayment == null).Sum(p => p.Payments.Where(pp => pp.PaymentType == PaymentType.Personal && pp.StatusId == 3)
                               .Sum(pp => pp.Amount));

            // Paid only when charges and payments match exactly, e.g. 150.00 charged and 100.00
            // paid gives "N" and A3 "50.00"; equal totals give "Y" and A3 ".00", because the
            // "#.00" format drops a zero integer part.
            var paidOperation = totalAmount - totalPayment == 0.00m ? "Y" : "N";
            var amountToPay = totalAmount - totalPayment;

            var countryCode = GetCountryCodeByCustomer(operationAccount.Customer);

            // GG takes the MainObjectId of the first current room account, or 1 when none is
            // found; GD appears twice, first with time from the checkout or end date, then as the
            // end date only.
            return startSelector() +
                   "GI|RN" + (detail as IRoom).Number +
                   "|G#" + operation.Number +
                   "|DA" + ApplicationDate.Now.Date.ToString("yyMMdd") +
                   "|TI" + ApplicationDate.Now.ToString("HHmmss") +
                   "|GL" + countryCode +
                   "|GF" + customerFirstName +
                   "|GN" + customerLastName +
                   "|GA" + (operation.CheckinDate ?? operation.FromDate).ToString("yyMMddHHmm") +
                   "|GD" + (operation.CheckoutDate ?? operation.ToDate).ToString("yyMMddHHmm") +
                   "|" + string.Format("GG{0}|", operation?.Accounts?.FirstOrDefault(p => p.OperationAccountType == OperationAccountType.Room && p.Status.Identifier == (int)StatusCodeId.Current)?.MainObjectId ?? 1) + "GT" + operationAccount.Customer.PersonalNumber +
                   "|A0" + roomCapacity +
                   "|A1" + paidOperation +
                   "|A3" + amountToPay.ToString("#.00") +
                   "|A4" + gender +
                   "|A5" + identityDocument +
                   "|A6" + (operationAccount.Customer.IdentityDocuments.FirstOrDefault()?.Number ?? string.Empty) +
                   "|A7" + (operationAccount.Customer.Birthdate?.ToString("yyyyMMdd") ?? string.Empty) +
                   "|A8" + operationTypeMessage +
                   "|GD" + (operation.ToDate).ToString("yyMMdd") +
                   "|$P" + GenerateReservationPassword(operationAccount.Operation) +
                   "|SGN|SF";
        }

        /// <summary>
        /// Builds a shorter GI record for operations without a reservation: no guest name, country,
        /// gender or documents, and A3 is the operation's Amount instead of a computed balance.
        /// </summary>
        protected string GetGIMessageAnswerBlockingOperation(IOperation operation, IOperationItem detail, Func<string> startSelector)
        {
            var operationTypeMessage = GetOpertionTypeMessage(operation.State);

            var roomCapacity = (detail as IRoom).Capacity != 0 ? (detail as IRoom).Capacity.ToString() : detail.ServiceAndItem.RoomTypeSchema.MaxNumberOfPeople.ToString();

            return startSelector() +
                   "GI|RN" + (detail as IRoom).Number +
                   "|G#" + operation.Number +
                   "|DA" + ApplicationDate.Now.Date.ToString("yyMMdd") +
                   "|TI" + ApplicationDate.Now.ToString("HHmmss") +
                   "|GA" + (operation.CheckinDate ?? operation.FromDate).ToString("yyMMddHHmm") +
                   "|GD" + (operation.CheckoutDate ?? operation.ToDate).ToString("yyMMddHHmm") +
                   "|" + string.Format("GG{0}|", operation?.Accounts?.FirstOrDefault(p => p.OperationAccountType == OperationAccountType.Room && p.Status.Identifier == (int)StatusCodeId.Current)?.MainObjectId ?? 1) +
                   "A0" + roomCapacity +
                   "|A3" + operation.Amount.ToString("#.00") +
                   "|A8" + operationTypeMessage +
                   "|GD" + (operation.ToDate).ToString("yyMMdd") +
                   "|SGN|SF";
        }

        /// <summary>
        /// The $P value is produced by the operations service from the operation, passing true as
        /// its second argument.
        /// </summary>
        private string GenerateReservationPassword(IOperation operation)
        {
            return _container.Resolve<IOperationsServices>().GetPassCodeFromOperationNumber(operation, true);
        }

        private string GetCountryCodeByCustomer(ICustomer customer)
        {
            // Matches the customer's nationality against country names exactly; with no match, the
            // startup country is sent in upper case.
            return Countries.FirstOrDefault(p => p.Name == customer.Nationality)?.Code ?? GlobalVariables.StartUpCountry.ToUpper();
        }

        private string GetOpertionTypeMessage(IOperationState state)
        {
            // State identifiers become the A8 code; any unlisted state gives an empty field.
            switch (state.Identifier)
            {
                case 3:
                    return "A";

                case 6:
                    return "B";

                case 0:
                case 1:
                    return "R";

                default:
                    return string.Empty;
            }
        }

        private string GetIdentityDocumenTypeMessage(IEnumerable<IIdentityDocument> identityDocuments)
        {
            // Only the first document of Personal type is considered; A6 separately takes the
            // number of the first document of any type.
            var document = identityDocuments.FirstOrDefault(p => p.DocumentType.Type == DocumentTypeType.Personal);

            if (document == null)
            {
                return string.Empty;
            }

            // Types are recognised by comparing the description with translated resource strings,
            // so the result depends on the current translation.
            if (document.DocumentType.Description == Translator.GetString("strIdentityDocumentTypePassport"))
            {
                return "PA";
            }
            else if (document.DocumentType.Description == Translator.GetString("strIdentityDocumentTypeDrivingLicense"))
            {
                return "DL";
            }
            else if (document.DocumentType.Description == Translator.GetString("strIdentityDocumentTypeCard"))
            {
                return "ID";
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the first "DA" and "TI" fields of the pipe-separated request; the year is taken as
        /// 2000 plus the two-digit yy, and e.g. TI083015 gives 08:30:15.
        /// </summary>
        private DateTime GetRequestDateTime(string message)
        {
            var dateString = message.Split('|').FirstOrDefault(p => p.StartsWith("DA"));
            var timeString = message.Split('|').FirstOrDefault(p => p.StartsWith("TI"));

            return new DateTime(int.Parse(dateString.Substring(2, 2)) + 2000,
                                int.Parse(dateString.Substring(4, 2)),
                                int.Parse(dateString.Substring(6, 2)),
                                int.Parse(timeString.Substring(2, 2)),
                                int.Parse(timeString.Substring(4, 2)),
                                int.Parse(timeString.Substring(6, 2)));
        }

        private string GetMessageItemFromType(DatabaseResyncMessages type)
        {
            switch (type)
            {
                case DatabaseResyncMessages.DatabaseResyncRequest:
                    return "DR";

                case DatabaseResyncMessages.DatabaseResyncStart:
                    return "DS";

                case DatabaseResyncMessages.DatabaseResyncEnd:
                    return "DE";
            }

            return "";
        }

        private string GetMessageItemFromTypeAndMessageStart(DatabaseResyncMessages type)
        {
            switch (type)
            {
                case DatabaseResyncMessages.DatabaseResyncRequest:
                    return "\u0002DR";
                case DatabaseResyncMessages.DatabaseResyncStart:
                    return "\u0002DS";
                case DatabaseResyncMessages.DatabaseResyncEnd:
                    return "\u0002DE";
            }

            return "";
        }
    }
}
