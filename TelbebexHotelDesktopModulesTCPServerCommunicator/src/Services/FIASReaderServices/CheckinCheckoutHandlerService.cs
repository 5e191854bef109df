/*
 * Handles guest check-in messages that arrive as pipe-separated text over the TCP link. Each
 * message is matched on its GI prefix, split into fields with two-letter keys, and converted into
 * typed values, which are then used to find or create a customer and to reserve or check in a
 * room. GenerateKeysValuesData builds the dictionary, ConvertValues rewrites it in place, and
 * ProceedMessage reads the typed entries by key. The country list is loaded once in the
 * constructor and reused for every GL lookup. A success is answered with an LA line carrying the
 * current date and time, and every declined case is answered with an empty string.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices.BaseServices;
using Telbebex.Core.Infrastructure;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    internal class CheckinCheckoutHandlerService : BaseHandlerService, IFIASHandlerService
    {
        /// <summary>
        /// Request kinds. GetMessageItemFromType maps each one to a two-letter code, and
        /// GetMessageItemFromTypeLS maps it to the same code preceded by STX.
        /// </summary>
        private enum CheckInCheckOutMessageRequestTypes
        {
            CheckIn,
            CheckOut,
            GuestDataChange
        }

        /// <summary>
        /// Link-control codes used for replies; ProceedMessage answers with LinkAlive.
        /// </summary>
        private enum LinkControlMessages
        {
            LinkStart,
            LinkAlive,
            LinkEnd,
            LinkConfiguration
        }

        /// <summary>
        /// Filled once by the constructor from the countries database service and searched by
        /// GetRequestCountryCodeCountryValue, so countries added later are not seen by this
        /// instance.
        /// </summary>
        private IEnumerable<ICountry> countries;

        public CheckinCheckoutHandlerService(IUnityContainer container)
            : base(container)
        {
            countries = _container.Resolve<ICountriesDatabaseService>().GetAllCountries();
        }

        /// <summary>
        /// Accepts a message only when it starts with GI, either bare or preceded by STX. GO and GC
        /// messages are not claimed here, even though the parser also skips their prefixes.
        /// </summary>
        public bool CanHandleMessage(string message)
        {
            if (message.StartsWith(GetMessageItemFromType(CheckInCheckOutMessageRequestTypes.CheckIn))
                || message.StartsWith(GetMessageItemFromTypeLS(CheckInCheckOutMessageRequestTypes.CheckIn)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every message is treated as complete by itself, so no multi-part assembly is expected.
        /// </summary>
        public bool IsLastMessageItem(string message)
        {
            return true;
        }

        public async Task<string> ProceedMessage(string message)
        {
            // STX characters are removed anywhere in the text, so the first segment becomes plain
            // GI and is dropped by the prefix check in GenerateKeysValuesData.
            message = message.Replace('\u0002'.ToString(), "");

            // Null only for a blank message; otherwise the dictionary holds typed values for the
            // recognised keys.
            var requestValues = await GenerateKeysValuesData(message);
            if (requestValues == null)
            {
                return string.Empty;
            }

            // The customer is found or created, and saved, before room availability is checked, so
            // a declined request can still leave a new customer record.
            var customer = await CheckCustomer(requestValues);
            // RN and DA are required. The indexer throws when either key is missing, and
            // fromDate.Value below throws if DA did not convert to a DateTime.
            var room = requestValues["RN"] as IRoom;
            DateTime? fromDate = requestValues["DA"] as DateTime?;
            // The stay always covers one night: toDate is the day after DA.
            DateTime? toDate = fromDate?.AddDays(1);

            // CheckedIn is the default, and an A8 field replaces it; for example, A8R yields
            // ConfirmedReservation for the new reservation.
            OperationStateType? operationStateType = OperationStateType.CheckedIn;

            if (requestValues.ContainsKey("A8"))
            {
                operationStateType = requestValues["A8"] as OperationStateType?;
            }

            var roomAvailabilityType = await _container.Resolve<IRoomsDatabaseService>().CanAccomodateOnConcreteOperationItemAsync(null, room, fromDate.Value, toDate.Value);
            // When the room is not free for that night, the message can only promote an existing
            // booking identified by its G# number.
            if (roomAvailabilityType != RoomAvailabilityType.Available)
            {
                if (requestValues.ContainsKey("G#"))
                {
                    var operation = await _container.Resolve<IOperationsDatabaseService>().GetOperationByNumber(requestValues["G#"].ToString());
                    // Only a booking that is NotConfirmed or ConfirmedReservation may be switched
                    // to CheckedIn; a missing booking, or one in any other state, gets an empty
                    // reply.
                    if (operation == null || (operation.State.Identifier != (int)OperationStateType.NotConfirmed
                        && operation.State.Identifier != (int)OperationStateType.ConfirmedReservation))
                    {
                        return string.Empty;
                    }
                    var operationService = _container.Resolve<IOperationsDatabaseService>();
                    // The new state is assigned to the operation obtained from
                    // GetContextOperationAsync rather than to the one found by number, and is then
                    // saved.
                    var contextOperation = await operationService.GetContextOperationAsync(operation);
                    contextOperation.State = await operationService.CreateService<IOperationsDatabaseService>().GetOperationStateAsync(OperationStateType.CheckedIn);

                    await operationService.SaveChangesResularAsync();

                    // The reply is LA, then DA with the current date as yyMMdd, then TI with the
                    // time as HHmmss, each followed by a pipe; at 14:30:05 the time field reads
                    // TI143005.
                    return GetMessageItemFromType(LinkControlMessages.LinkAlive) + "|DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|";
                }

                return string.Empty;
            }

            // A room that is free for the night is still refused while its status carries the Busy
            // or Hovekeeping flag.
            if (room.RoomStatus.HasFlag(RoomStatusTypes.Busy) || room.RoomStatus.HasFlag(RoomStatusTypes.Hovekeeping))
            {
                return string.Empty;
            }

            // A missing or non-decimal A3 makes the rate 0.00.
            var roomRate = (requestValues.ContainsKey("A3") ? requestValues["A3"] : null) as decimal? ?? 0.00m;
            await _container.Resolve<IOperationsServices>().MakeReservation(room, customer, fromDate.Value, toDate.Value, operationStateType.Value, roomRate);

            return GetMessageItemFromType(LinkControlMessages.LinkAlive) + "|DA" + DateTime.Now.ToString("yyMMdd") + "|TI" + DateTime.Now.ToString("HHmmss") + "|";
        }

        /// <summary>
        /// Looks up a customer by a name built as GF, a space, then GN, and returns a match
        /// unchanged. Otherwise it creates a customer from the request fields. GF and GN are
        /// required, because the indexer throws when either is missing.
        /// </summary>
        private async Task<ICustomer> CheckCustomer(IDictionary<string, object> requestValues)
        {
            var customersDbService = _container.Resolve<ICustomersDatabaseService>();
            var customerName = string.Format("{0} {1}", requestValues["GF"], requestValues["GN"]);
            var customerDbResult = await customersDbService.GetCustomerByName(customerName);
            if (customerDbResult != null)
            {
                return customerDbResult;
            }

            var customer = _container.Resolve<ICustomer>();
            // The new customer is registered with the service before its fields are set, and
            // everything is persisted by the single SaveChangesAsync at the end.
            customersDbService.AddItem(customer);
            customer.Name = string.Format("{0} {1}", requestValues["GF"], requestValues["GN"]);
            // A GL code that matched no country leaves Nationality null.
            customer.Nationality = ((requestValues.ContainsKey("GL") ? requestValues["GL"] : null) as ICountry)?.Name;
            // Without a usable A4 value, the gender is the enum's default value.
            customer.Gender = ((requestValues.ContainsKey("A4") ? requestValues["A4"] : null) as GenderType?).GetValueOrDefault();
            if (requestValues.ContainsKey("GT"))
            {
                customer.PersonalNumber = requestValues["GT"].ToString();
            }
            if (requestValues.ContainsKey("A7"))
            {
                customer.Birthdate = requestValues["A7"] as DateTime?;
            }
            customer.Number = customersDbService.GetNextCustomerNumber();
            // A document is added only when both A5 and A6 are present. A5 chooses the
            // DocumentType, while IdentityDocumentType is set to Passport for every kind of
            // document.
            if (requestValues.ContainsKey("A5") && requestValues.ContainsKey("A6"))
            {
                var identityDocument = _container.Resolve<IIdentityDocument>();
                // A5 holds the IDocumentType found by its description, or null for an unknown
                // code.
                var docType = await customersDbService.CreateService<IDocumentTypesDatabaseService>().GetContextNomenclatureAsync(requestValues["A5"] as IDocumentType);

                identityDocument.DocumentType = docType;
                identityDocument.IdentityDocumentType = customersDbService.CreateService<IIdentityDocumentsDatabaseService>().GetContextIdentityDocumentType(IdentityDocumentTypeEnum.Passport);
                identityDocument.Number = requestValues["A6"].ToString();
                identityDocument.IssuedFrom = string.Empty;
                customer.IdentityDocuments.Add(identityDocument);
            }
            await customersDbService.SaveChangesAsync();

            return customer;
        }

        /// <summary>
        /// Turns a message such as GI|RN101|A3120.50| into the keys RN and A3 with the raw values
        /// 101 and 120.50, skipping the request-type segment, and then converts the values by key.
        /// </summary>
        private async Task<IDictionary<string, object>> GenerateKeysValuesData(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return null;
            }
            // Empty and whitespace-only segments, such as the one after a trailing pipe, are
            // discarded.
            var data = message.Split('|').Where(p => !string.IsNullOrWhiteSpace(p));

            var result = new Dictionary<string, object>();
            foreach (var item in data)
            {
                if (!item.StartsWith(GetMessageItemFromType(CheckInCheckOutMessageRequestTypes.CheckIn))
                    && !item.StartsWith(GetMessageItemFromTypeLS(CheckInCheckOutMessageRequestTypes.CheckIn))
                    && !item.StartsWith(GetMessageItemFromType(CheckInCheckOutMessageRequestTypes.CheckOut))
                    && !item.StartsWith(GetMessageItemFromTypeLS(CheckInCheckOutMessageRequestTypes.CheckOut))
                    && !item.StartsWith(GetMessageItemFromType(CheckInCheckOutMessageRequestTypes.GuestDataChange))
                    && !item.StartsWith(GetMessageItemFromTypeLS(CheckInCheckOutMessageRequestTypes.GuestDataChange)))
                {
                    // A segment shorter than two characters is skipped, and a repeated
                    // key makes Add throw.
                    if (item.Length < 2)
                    {
                        continue;
                    }
                    var key = item.Substring(0, 2);
                    var value = item.Substring(2);
                    // A key with an empty value, such as a bare DA, is left out of the dictionary
                    // rather than stored as an empty string.
                    if (!string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value))
                    {
                        result.Add(key, value);
                    }
                }
            }

            // Conversion replaces the values in place, so the returned dictionary holds the typed
            // entries.
            await ConvertValues(result);

            return result;
        }

        private async Task ConvertValues(Dictionary<string, object> result)
        {
            // ToList takes a snapshot, because assigning to the dictionary while enumerating it
            // directly would throw InvalidOperationException.
            foreach (var item in result.ToList())
            {
                // Keys not listed here keep their raw string value.
                switch (item.Key)
                {
                    case "G#":
                    case "A6":
                    case "GN":
                    case "GF":
                    case "GT":
                        result[item.Key] = item.Value.ToString();
                        break;
                    case "RN":
                        // RN is replaced by whatever ConvertNumberToRoom returns for the number,
                        // and ProceedMessage reads that value as an IRoom.
                        result[item.Key] = await ConvertNumberToRoom(item.Value.ToString());
                        break;
                    case "A7":
                        result[item.Key] = GetRequestBirthDateDate(item.Value.ToString());
                        break;
                    case "GA":
                    case "DA":
                        result[item.Key] = GetRequestDate(item.Value.ToString());
                        break;
                    case "GD":
                    case "TI":
                        result[item.Key] = GetRequestTime(item.Value.ToString());
                        break;
                    case "A0":
                        result[item.Key] = GetRequestIntValue(item.Value.ToString());
                        break;
                    case "A1":
                        result[item.Key] = GetRequestIsPaidValue(item.Value.ToString());
                        break;
                    case "A3":
                        result[item.Key] = GetRequestDecimalValue(item.Value.ToString());
                        break;
                    case "A4":
                        result[item.Key] = GetRequestGenderValue(item.Value.ToString());
                        break;
                    case "A5":
                        result[item.Key] = GetRequestDocumentTypeValue(item.Value.ToString());
                        break;
                    case "A8":
                        result[item.Key] = GetRequestOperationTypeValue(item.Value.ToString());
                        break;
                    case "GL":
                        result[item.Key] = GetRequestCountryCodeCountryValue(item.Value.ToString());
                        break;
                }
            }
        }

        //- GI (Guest Check-In),

        //- GC (Guest Data alteration),

        //- GO (Guest Check-Out),

        private string GetMessageItemFromType(CheckInCheckOutMessageRequestTypes type)
        {
            switch (type)
            {
                case CheckInCheckOutMessageRequestTypes.CheckIn: return "GI";
                case CheckInCheckOutMessageRequestTypes.CheckOut: return "GO";
                case CheckInCheckOutMessageRequestTypes.GuestDataChange: return "GC";
                default: return "";
            }
        }

        /// <summary>
        /// Returns the same codes preceded by the STX control character, for a message whose start
        /// marker is still present.
        /// </summary>
        private string GetMessageItemFromTypeLS(CheckInCheckOutMessageRequestTypes type)
        {
            switch (type)
            {
                case CheckInCheckOutMessageRequestTypes.CheckIn: return "\u0002GI";
                case CheckInCheckOutMessageRequestTypes.CheckOut: return "\u0002GO";
                case CheckInCheckOutMessageRequestTypes.GuestDataChange: return "\u0002GC";
                default: return "";
            }
        }

        /// <summary>
        /// The comparison is case-sensitive: only M gives Male, and any other value, including m,
        /// gives Female.
        /// </summary>
        private GenderType GetRequestGenderValue(string v)
        {
            if (v == "M")
            {
                return GenderType.Male;
            }

            return GenderType.Female;
        }

        /// <summary>
        /// Maps PA, DL and ID to the document type whose Description equals the translated
        /// passport, driving licence or identity card string. Any other code, or no matching
        /// description, returns null. Each call reads all document types again.
        /// </summary>
        private IDocumentType GetRequestDocumentTypeValue(string v)
        {
            var docTypesDBSerice = _container.Resolve<IDocumentTypesDatabaseService>();

            if (v == "PA")
            {
                return docTypesDBSerice.GetAll().FirstOrDefault(p => p.Description == Translator.GetString("strIdentityDocumentTypePassport"));
            }

            if (v == "DL")
            {
                return docTypesDBSerice.GetAll().FirstOrDefault(p => p.Description == Translator.GetString("strIdentityDocumentTypeDrivingLicense"));
            }

            if (v == "ID")
            {
                return docTypesDBSerice.GetAll().FirstOrDefault(p => p.Description == Translator.GetString("strIdentityDocumentTypeCard"));
            }

            return null;
        }

        /// <summary>
        /// A, B and R map to CheckedIn, Guaranteed and ConfirmedReservation. Any other letter falls
        /// through to CheckedOut, which ProceedMessage then passes to MakeReservation.
        /// </summary>
        private OperationStateType GetRequestOperationTypeValue(string v)
        {
            if (v == "A")
            {
                return OperationStateType.CheckedIn;
            }

            if (v == "B")
            {
                return OperationStateType.Guaranteed;
            }

            if (v == "R")
            {
                return OperationStateType.ConfirmedReservation;
            }

            return OperationStateType.CheckedOut;
        }

        /// <summary>
        /// Uses an exact, case-sensitive match on Code and returns null when no country has that
        /// code.
        /// </summary>
        private ICountry GetRequestCountryCodeCountryValue(string code)
        {
            return countries.FirstOrDefault(p => p.Code == code);
        }

        private decimal GetRequestDecimalValue(string v)
        {
            // Both comma and period are replaced by GlobalVariables.seperator before
            // Convert.ToDecimal parses the text with the current culture, so 120.50 and 120,50 are
            // read the same way.
            return Convert.ToDecimal(v.Replace(",", GlobalVariables.seperator).Replace(".", GlobalVariables.seperator));
        }

        /// <summary>
        /// Only an exact Y counts as paid.
        /// </summary>
        private bool GetRequestIsPaidValue(string v)
        {
            if (v == "Y")
            {
                return true;
            }

            return false;
        }

        private string GetMessageItemFromType(LinkControlMessages type)
        {
            switch (type)
            {
                case LinkControlMessages.LinkStart: return "LS";
                case LinkControlMessages.LinkAlive: return "LA";
                case LinkControlMessages.LinkEnd: return "LE";
                case LinkControlMessages.LinkConfiguration: return "LC";
                default: return "";
            }
        }
    }
}
