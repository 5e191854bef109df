/*
 * Parses and acts on pipe-delimited messages that begin with "TANG", each describing a guest stay.
 * A message is stripped of STX characters and split into two-letter keyed fields, and known keys
 * are converted into rooms, dates, amounts, payment types, states and customer records. Guest rows
 * are matched against or saved as customer records while parsing, so that happens before any stay
 * check. If the room is free for the dates, a new reservation is made; if it is taken and a G#
 * number names a reservation still waiting for arrival, that reservation is checked in with the
 * given guests instead. An A3 advance is then spread as payments over the stay's open charges, and
 * the reply is an LA frame with the current date and time, an ER code for a missing field, or
 * empty when nothing was done.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Helpers.EqualityComparers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices.BaseServices;
using Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.AdditionalCustomProtocols
{
    /// <summary>
    /// Fields the message handling reads, with their conversions: RN room, GA arrival, GD
    /// departure, GF guest rows (gathered under GN), G# existing reservation number, A8 stay state,
    /// A3 advance amount, PM payment type.
    /// </summary>
    internal class TANGCommunicationReadHandlerService : BaseHandlerService, IFIASHandlerService
    {
        /// <summary>
        /// Link-control codes; only LinkAlive is sent, as the lead item of every success reply.
        /// </summary>
        private enum LinkControlMessages
        {
            LinkStart = 0,
            LinkAlive = 1,
            LinkEnd = 2,
            LinkConfiguration = 3
        }
        /// <summary>
        /// Message heads this handler recognises; only TANG takes part in routing and parsing.
        /// </summary>
        private enum TANGCommandItemsEnum
        {
            TANG,
            ERROR
        }

        public TANGCommunicationReadHandlerService(IUnityContainer container) : base(container)
        { }

        /// <summary>
        /// Accepts a message whose text starts with "TANG", with or without a leading STX
        /// character.
        /// </summary>
        public bool CanHandleMessage(string message)
        {
            if (message.StartsWith(GetMessageItemFromType(TANGCommandItemsEnum.TANG))
                || message.StartsWith(GetMessageItemFromTypeLS(TANGCommandItemsEnum.TANG)))
                return true;
            return false;
        }

        /// <summary>
        /// Always true, so every accepted message is processed as a whole on its own.
        /// </summary>
        public bool IsLastMessageItem(string message)
               => true;

        public async Task<string> ProceedMessage(string message)
        {
            // Removes every STX character, not only a leading one, so the prefix checks in parsing
            // see the plain "TANG" head.
            message = message.Replace('\u0002'.ToString(), "");
            var convertedMessages = await GenerateKeysValuesData(message);
            return await ProcessConvertedMessages(convertedMessages);
        }

        /// <summary>
        /// Checks the required fields in order RN, GA, GD, GN and returns the first missing one as
        /// an ER reply; otherwise it either books the room or checks in an existing reservation,
        /// then records the advance payment.
        /// </summary>
        private async Task<string> ProcessConvertedMessages(IDictionary<string, object> values)
        {
            if (!values.ContainsKey("RN"))
                return "ERMissingRoomTag|";
            // RN already holds the room found by the conversion step, not the raw number.
            var room = values["RN"] as IRoom;
            if (!values.ContainsKey("GA"))
                return "ERMissingFromDateTag|";
            var fromDate = values["GA"] as DateTime?;
            if (!values.ContainsKey("GD"))
                return "ERMissingToDateTag|";
            // GD is normally a DateTime after conversion; if it is not, departure falls back to
            // one day after arrival.
            var toDate = values["GD"] as DateTime? ?? fromDate?.AddDays(1);
            // GN is added by the parser even with no GF rows, so this mainly rejects messages
            // where no guest row yielded a customer.
            if (!values.ContainsKey("GN") || !((IEnumerable<ICustomer>)values["GN"]).Any())
                return "ERMissingCustomersTag|";
            var checkoutTimeSetting = _container.Resolve<IConfigurationServiceBase>().GetDatabaseConfigurationWithoutUser(ConfigurationKey.CheckoutTime);
            // The setting is a time of day; parsed with the HH:mm pattern it lands on today's
            // date, and without a setting it is today at 11:00.
            var checkoutTime = checkoutTimeSetting != null ? Convert.ToDateTime(checkoutTimeSetting, new DateTimeFormatInfo() { ShortTimePattern = "HH:mm" }) : DateTime.Today.AddHours(11);
            // An arrival today before the checkout time is treated as belonging to the previous
            // night, so both dates move back one day.
            if (fromDate.HasValue
                && fromDate.Value.Date == checkoutTime.Date
                && fromDate.Value.TimeOfDay < checkoutTime.TimeOfDay)
            {
                // Compares day of month only. Example: arrival 03:00 and departure 09:00 on
                // today's date with checkout at 11:00; departure first goes to tomorrow 09:00,
                // then both shift back, giving yesterday 03:00 to today 09:00.
                if (fromDate.HasValue && toDate.HasValue && fromDate.Value.Day == toDate.Value.Day)
                    toDate = toDate.Value.AddDays(1);
                fromDate = fromDate.Value.AddDays(-1);
                toDate = toDate.Value.AddDays(-1);
            }
            var customers = values["GN"] as IEnumerable<ICustomer>;
            var operationStateType = OperationStateType.CheckedIn;
            // An A8 code that did not map to a state was stored as null, so the stay stays
            // CheckedIn.
            if (values.ContainsKey("A8"))
                operationStateType = values["A8"] as OperationStateType? ?? OperationStateType.CheckedIn;

            // The null first argument asks about the room in general rather than for a given
            // operation item.
            var roomAvailability = await _container.Resolve<IRoomsDatabaseService>().CanAccomodateOnConcreteOperationItemAsync(null, room, fromDate.Value, toDate.Value);

            // A room that is not free is only acceptable if the message points at the reservation
            // that already holds it.
            if (roomAvailability != RoomAvailabilityType.Available)
            {
                if (values.ContainsKey("G#"))
                {
                    IOperation operation = await _container.Resolve<IOperationsDatabaseService>().GetOperationByNumber(values["G#"].ToString());
                    // Only a reservation still NotConfirmed or ConfirmedReservation can be checked
                    // in; anything else, or an unknown number, yields an empty reply and no
                    // change.
                    if (operation == null
                        || (operation.State.Identifier != (int)OperationStateType.NotConfirmed
                        && operation.State.Identifier != (int)OperationStateType.ConfirmedReservation))
                        return string.Empty;
                    // This one service instance keeps the tracked entities: the reservation, the
                    // attached customers and the operation changed below are all saved by its
                    // SaveChangesResularAsync.
                    IOperationsDatabaseService context = _container.Resolve<IOperationsDatabaseService>();
                    List<ICustomer> attachedCustomers = new List<ICustomer>();
                    await context.GetReservationAsync(operation);
                    foreach (var customerItem in customers)
                    {
                        // Customers from parsing are attached to this context so they can be
                        // linked to its details and accounts.
                        attachedCustomers.Add(context.GetAttachedCustomerToContext(customerItem));
                    }
                    // The first guest in message order is the titular guest: the reservation's
                    // name and the room account's customer.
                    var titular = attachedCustomers.FirstOrDefault();
                    var contextOperation = await context.GetContextOperationAsync(operation);
                    contextOperation.State = await context.GetOperationStateAsync(OperationStateType.CheckedIn);
                    contextOperation.Reservation.PersonName = titular.Name;
                    // Guest count the reservation was booked for, taken before any change; later
                    // compared with the number of guests given.
                    var countInOperation = contextOperation.AdultsNumber + contextOperation.ChildrenNumber;
                    // Each night keeps the places of the guests given; the other places of that night are extra.
                    foreach (var extraItem in contextOperation.OperationDetails.Where(opd => opd.StatusId == (int)StatusCodeId.Current).GroupBy(opd => opd.Date).SelectMany(night => night.Skip(attachedCustomers.Count)))
                    {
                        // Demoted entries get status New, which takes them out of the Current sets
                        // used by every step that follows.
                        extraItem.Status = context.CreateService<IStatusDatabaseService>().GetContextStatusObject(StatusCodeId.New);
                        extraItem.StatusId = (int)StatusCodeId.New;
                        if (contextOperation.OperationType == OperationType.Room)
                        {
                            extraItem.OperationAccountDetail.Status = context.CreateService<IStatusDatabaseService>().GetContextStatusObject(StatusCodeId.New);
                            extraItem.OperationAccountDetail.StatusId = (int)StatusCodeId.New;
                        }
                    }
                    // Only the first N current customer accounts stay current, N being the number
                    // of guests given.
                    foreach (var otherAccounts in contextOperation.Accounts.Where(a => a.StatusId == (int)StatusCodeId.Current && a.OperationAccountType == OperationAccountType.Customer).Skip(attachedCustomers.Count))
                    {
                        otherAccounts.Status = context.CreateService<IStatusDatabaseService>().GetContextStatusObject(StatusCodeId.New);
                        otherAccounts.StatusId = (int)StatusCodeId.New;
                    }
                    // After the demotion this holds at most one current detail per guest for each
                    // night.
                    var accomodationsData = contextOperation.OperationDetails.Where(opd => opd.StatusId == (int)StatusCodeId.Current).ToList();
                    // Details keyed by account detail; the group path uses a detail's position in
                    // this list as its guest index.
                    var groupedByOperationAccountGroupData = accomodationsData.GroupBy(item => item.OperationAccountDetail.OperationAccountDetailId).ToDictionary(group => group.Key, group => group.ToList());
                    // Details keyed by operation item, then by date; the room path reads each
                    // night's list from this lookup.
                    var groupedByOpertionGoupItemAccomodationGroup = accomodationsData.GroupBy(item => item.OperationItem.OperationItemId).ToDictionary(group => group.Key, group => group.GroupBy(item => item.Date).ToDictionary(subGroup => subGroup.Key, subGroup => subGroup.ToList()));
                    // For a group stay, a detail's position among details sharing its account
                    // detail picks the guest; positions past the guest list are left as they are.
                    if (contextOperation.OperationType == OperationType.Group)
                    {
                        foreach (var item in accomodationsData.Where(opd => opd.Customer != null))
                        {
                            if (groupedByOperationAccountGroupData.TryGetValue(item.OperationAccountDetail.OperationAccountDetailId, out var accomodationDetails))
                            {
                                var customerIndex = accomodationDetails.IndexOf(item);
                                if (customerIndex >= 0 && customerIndex < attachedCustomers.Count)
                                    item.Customer = attachedCustomers[customerIndex];
                            }
                        }
                        // Every account of a group stay, whatever its type or status, gets the
                        // titular guest as customer.
                        foreach (var item in contextOperation.Accounts)
                        {
                            item.Customer = titular;
                        }
                    }
                    else
                    {
                        // Walks nights by day of month; each detail that already has a customer is
                        // given the guest at its position among same-item details with the exact
                        // same date. Example: two details on one night at positions 0 and 1 get
                        // the first and second guests.
                        foreach (var dates in accomodationsData.Select(opd => opd.Date).DistinctBy(opd => opd.Day).ToList())
                        {
                            foreach (var detail in accomodationsData.Where(opd => opd.Customer != null && opd.Date.Day == dates.Day))
                            {
                                if (groupedByOpertionGoupItemAccomodationGroup.TryGetValue(detail.OperationItem.OperationItemId, out var accomodationDetails))
                                {
                                    var sameDateAccomodations = accomodationDetails.SelectMany(sameDateGroup => sameDateGroup.Value.Where(subItem => subItem.Date == detail.Date)).ToList();
                                    var customerIndex = sameDateAccomodations.IndexOf(detail);
                                    if (customerIndex >= 0 && customerIndex < attachedCustomers.Count)
                                        detail.Customer = attachedCustomers[customerIndex];
                                }
                            }
                        }

                        // Current customer accounts are matched to guests by position, so the
                        // first account gets the titular guest.
                        var customerAccounts = contextOperation.Accounts.Where(a => a.StatusId == (int)StatusCodeId.Current
                       && a.OperationAccountType == OperationAccountType.Customer).ToList();
                        foreach (var item in customerAccounts)
                        {
                            var customerIndex = customerAccounts.IndexOf(item);
                            if (customerIndex >= 0 && customerIndex < attachedCustomers.Count)
                                item.Customer = attachedCustomers[customerIndex];
                        }
                        contextOperation.Accounts.FirstOrDefault(a => a.OperationAccountType == OperationAccountType.Room).Customer = titular;
                    }

                    // More guests than the reservation was booked for: each extra guest gets a
                    // copy of the stay's details and, for a room stay, a customer account.
                    if (countInOperation < attachedCustomers.Count())
                    {
                        // New details take MainObjectId values counting up from the last existing
                        // detail's.
                        var contextMainObjectId = contextOperation.OperationDetails.LastOrDefault().MainObjectId;
                        List<IOperationDetail> newAccomodationsData = new List<IOperationDetail>();
                        // The adult count becomes the whole guest count, children included.
                        contextOperation.AdultsNumber = customers.Count();
                        // i is how many guests are extra, and j the index of the first of them.
                        // Example: booked for 2, message has 3 guests; i is 1 and j starts at 2,
                        // the third guest.
                        int i = customers.Count() - countInOperation;
                        int j = countInOperation;
                        for (int index = 0; index < i; index++)
                        {
                            // One copy per distinct account detail; each copy takes the fields and
                            // date of the first current detail for that account detail.
                            foreach (var item in accomodationsData.DistinctBy(item => item.OperationAccountDetail.OperationAccountDetailId))
                            {
                                var newAccomodationDetail = _container.Resolve<IOperationDetail>();
                                newAccomodationDetail.Status = item.Status;
                                newAccomodationDetail.Date = item.Date;
                                newAccomodationDetail.Customer = attachedCustomers.Skip(j).FirstOrDefault();
                                newAccomodationDetail.IsCustom = item.IsCustom;
                                newAccomodationDetail.StatusId = item.StatusId;
                                newAccomodationDetail.CustomDescription = item.CustomDescription;
                                newAccomodationDetail.AccomodationBedType = item.AccomodationBedType;
                                newAccomodationDetail.NameInForeignLanguage = item.NameInForeignLanguage;
                                newAccomodationDetail.Description = item.Description;
                                newAccomodationDetail.OperationItem = item.OperationItem;
                                newAccomodationDetail.Operation = item.Operation;
                                newAccomodationDetail.OperationAccountDetail = item.OperationAccountDetail;
                                newAccomodationDetail.MainObjectId = ++contextMainObjectId;
                                newAccomodationsData.Add(newAccomodationDetail);
                            }
                            // Only a room stay gets an extra account; it copies the first current
                            // customer account.
                            if (contextOperation.OperationType == OperationType.Room)
                            {
                                var accountToDuplicate = contextOperation.Accounts.Where(a => a.StatusId == (int)StatusCodeId.Current
                                 && a.OperationAccountType == OperationAccountType.Customer).FirstOrDefault();
                                var newOperationAccount = _container.Resolve<IOperationAccount>();
                                // Read from the last account each time; since each new account is
                                // added to the list, ids keep counting up across the extra guests.
                                var accountMainObjectId = contextOperation.Accounts.LastOrDefault().MainObjectId;
                                newOperationAccount.TourOperatorCompany = accountToDuplicate.TourOperatorCompany;
                                newOperationAccount.Status = accountToDuplicate.Status;
                                newOperationAccount.Company = accountToDuplicate.Company;
                                newOperationAccount.OperationGroup = accountToDuplicate.OperationGroup;
                                newOperationAccount.Customer = attachedCustomers.Skip(j).FirstOrDefault();
                                newOperationAccount.OperationAccountType = accountToDuplicate.OperationAccountType;
                                newOperationAccount.Operation = accountToDuplicate.Operation;
                                newOperationAccount.OperationGroup = accountToDuplicate.OperationGroup;
                                newOperationAccount.MainObjectId = ++accountMainObjectId;
                                newOperationAccount.Package = accountToDuplicate.Package;
                                newOperationAccount.Pricelist = accountToDuplicate.Pricelist;
                                newOperationAccount.CheckOutDate = accountToDuplicate.CheckOutDate;
                                contextOperation.Accounts.Add(newOperationAccount);
                            }
                            // Moves to the next extra guest for both the details and the account.
                            j++;
                        }
                        // New details are added only after the loop so the loop keeps reading the
                        // stay's original details.
                        foreach (var item in newAccomodationsData)
                        {
                            contextOperation.OperationDetails.Add(item);
                        }
                    }
                    // Saves the state change, guest links, demotions and copies together before
                    // payments are made.
                    await context.SaveChangesResularAsync();
                    // Payments are looked up from this operation and saved through another service
                    // instance, after the check-in is stored.
                    await GeneratePayments(operation, values);
                    // Success reply: LA, then DA with the date as yyMMdd and TI with the time as
                    // HHmmss, each field ended by a pipe.
                    return string.Concat(GetMessageItemFromType(LinkControlMessages.LinkAlive), "|DA", DateTime.Now.ToString("yyMMdd"), "|TI", DateTime.Now.ToString("HHmmss"), "|");
                }
                // A taken room with no G# reservation number gets an empty reply and changes
                // nothing.
                return string.Empty;
            }

            // The advance defaults to zero when A3 is absent or not a decimal.
            var advanceAmount = values.ContainsKey("A3") ? values["A3"] as decimal? ?? 0.00m : 0.00m;
            IOperation operationEntry = await _container.Resolve<IOperationsServices>().MakeReservation(room, customers, fromDate.Value, toDate.Value, operationStateType, advanceAmount);
            await GeneratePayments(operationEntry, values);
            return string.Concat(GetMessageItemFromType(LinkControlMessages.LinkAlive), "|DA", DateTime.Now.ToString("yyMMdd"), "|TI", DateTime.Now.ToString("HHmmss"), "|");
        }

        /// <summary>
        /// Spreads the A3 advance over the stay's current charges, largest price first: each charge
        /// is paid in full while the advance covers it, and the first one it cannot cover takes the
        /// rest and ends the loop. Example: an advance of 150 against open amounts of 100 and 80
        /// pays 100, then 50.
        /// </summary>
        private async Task GeneratePayments(IOperation operation, IDictionary<string, object> values)
        {
            // A message without an advance amount has nothing to pay.
            if (!values.ContainsKey("A3"))
                return;

            var customerPayments = (await _container.Resolve<IOperationsDatabaseService>().CreateService<IOperationsDatabaseService>().GetContextOperationIncludingDocumentsAsync(operation, false)).Accounts.SelectMany(p => p.AccountDetails.Where(pp => pp.Prepayment != null).Select(pp => pp.Prepayment));
            // The part of the advance not yet assigned to a charge.
            decimal paymentAmountLeft = values["A3"] as decimal? ?? 0.00m;
            IOperationsDatabaseService operationsDatabaseService = _container.Resolve<IOperationsDatabaseService>();
            // Reloads the operation with its accounts and documents into this service's context,
            // so the payments added below belong to the context that saves them.
            operation = await operationsDatabaseService.GetContextOperationIncludingDocumentsAsync(operation, false);
            // Only current account details of current accounts count, ordered by price from
            // highest down.
            foreach (var detail in operation.Accounts.Where(p => p.Status.Identifier == (int)StatusCodeId.Current).SelectMany(p => p.AccountDetails).Where(p => p.Status.Identifier == (int)StatusCodeId.Current).OrderByDescending(p => p.Price))
            {
                // Open amount is the price (a custom price when set) times quantity, plus any
                // price-rule amount, minus the signed sum of the current payments on that charge.
                var detailLeftAmount = (detail.CustomPrice ?? detail.Price) * detail.Quantity + (detail.PriceRulesAmount ?? 0.00m) - detail.Payments.Where(p => p.Status.Identifier == (int)StatusCodeId.Current).Sum(p => p.Amount * p.Sign);
                // The remainder falls short of this charge, so it pays part of it and the advance
                // is used up.
                if (detailLeftAmount > paymentAmountLeft)
                {
                    var type = values.ContainsKey("PM") ? values["PM"] as PaymentTypeType? ?? PaymentTypeType.Cash : PaymentTypeType.Cash;
                    var payment = GeneratePayment(paymentAmountLeft, type);
                    operationsDatabaseService.CreateService<IOperationPaymentDatabaseService>().AddPayment(payment);
                    payment.Currency = await operationsDatabaseService.CreateService<ICurrencyDatabaseService>().GetDefaultCurrencyAsync();
                    detail.Payments.Add(payment);
                    payment.OperationAccountDetail = detail;
                    break;
                }
                else if (detailLeftAmount > 0.00m)
                {
                    var type = values.ContainsKey("PM") ? values["PM"] as PaymentTypeType? ?? PaymentTypeType.Cash : PaymentTypeType.Cash;
                    var payment = GeneratePayment(detailLeftAmount, type);
                    operationsDatabaseService.CreateService<IOperationPaymentDatabaseService>().AddPayment(payment);
                    payment.Currency = await operationsDatabaseService.CreateService<ICurrencyDatabaseService>().GetDefaultCurrencyAsync();
                    detail.Payments.Add(payment);
                    payment.OperationAccountDetail = detail;
                    // The charge was fully covered, so its open amount comes off the remainder and
                    // the next charge is tried.
                    paymentAmountLeft -= detailLeftAmount;
                }
            }
            // One save stores every payment made in the loop.
            await operationsDatabaseService.SaveChangesAsync();

        }

        /// <summary>
        /// A payment of the given amount and type, dated now, at rate 1 in whatever currency the
        /// caller sets.
        /// </summary>
        private IOperationPayment GeneratePayment(decimal amount, PaymentTypeType type)
        {
            var result = _container.Resolve<IOperationPayment>();
            result.Amount = amount; ;
            result.Date = DateTime.Now;
            result.Rate = 1.00m;
            // Sign 1 makes the payment count toward the Amount * Sign sum that reduces a charge's
            // open amount.
            result.Sign = 1;
            result.Type = type;
            result.PaymentType = PaymentType.Payment;
            return result;
        }

        /// <summary>
        /// Splits the message on pipes into a dictionary keyed by each field's first two
        /// characters; GF values are collected into a list stored under GN, then ConvertValues
        /// replaces raw text with typed values. Returns null for an empty message.
        /// </summary>
        private async Task<IDictionary<string, object>> GenerateKeysValuesData(string message)
        {
            if (string.IsNullOrEmpty(message))
                return null;
            var customers = new List<string>();
            var result = new Dictionary<string, object>();
            var parts = message.Split('|');
            foreach (var part in parts)
            {
                // Skips empty or one-character fields and the TANG head field itself.
                if (string.IsNullOrEmpty(part) || part.Length < 2 || part.StartsWith(GetMessageItemFromType(TANGCommandItemsEnum.TANG)) || part.StartsWith(GetMessageItemFromTypeLS(TANGCommandItemsEnum.TANG)))
                    continue;
                var key = part.Substring(0, 2);
                var value = part.Substring(2);
                // A field whose key or value is blank, such as "RN" with nothing after it, is
                // dropped as if absent.
                if (!string.IsNullOrWhiteSpace(key) & !string.IsNullOrWhiteSpace(value))
                {
                    // GF may repeat, one per guest, so its values are gathered rather than added
                    // as keys.
                    if (key == "GF")
                    {
                        customers.Add(value);
                    }
                    else
                    {
                        // Any other key given twice makes Add throw, ending the message with an
                        // exception.
                        result.Add(key, value);
                    }
                }
            }
            // GN is always added, even when there are no GF rows; a GN field in the message itself
            // would make this Add throw.
            result.Add("GN", customers);
            await ConvertValues(result);
            return result;
        }

        /// <summary>
        /// Replaces each known key's raw text with a typed value; unknown keys stay as strings.
        /// </summary>
        private async Task ConvertValues(Dictionary<string, object> result)
        {
            await Task.CompletedTask;
            // A copy of the keys lets the loop write values back into the same dictionary.
            var dataKeys = result.Keys.ToList();
            foreach (var dataKey in dataKeys)
            {
                switch (dataKey)
                {
                    case "RN":
                        // The room lookup itself is done by the base service's
                        // ConvertNumberToRoom.
                        result[dataKey] = await ConvertNumberToRoom((string)result[dataKey]);
                        break;
                    case "A0":
                    case "G#":
                        result[dataKey] = result[dataKey].ToString();
                        break;
                    case "PM":
                        result[dataKey] = ConvertToPaymentType(result[dataKey].ToString());
                        break;
                    case "PT":
                        result[dataKey] = ConvertToPaymentType(result[dataKey].ToString());
                        break;
                    case "A3":
                        result[dataKey] = GetRequestDecimalValue(result[dataKey].ToString());
                        break;
                    case "A1":
                        result[dataKey] = GetBooleanValue(result[dataKey].ToString());
                        break;
                    case "A8":
                        // May store null, which later makes the stay default to CheckedIn.
                        result[dataKey] = ConvertToOperationState(result[dataKey].ToString());
                        break;
                    case "GA":
                    case "GD":
                        // Parse errors here are not caught, so a malformed date ends the message
                        // with an exception.
                        result[dataKey] = GetDateTimeValue(result[dataKey].ToString());
                        break;
                    case "GN":
                        // Guest rows are matched or saved as customers at this point, before the
                        // stay fields are checked.
                        result[dataKey] = await GenerateCustomersListCollection(result[dataKey] as IEnumerable<string>);
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Each GF row is semicolon-separated with at least nine fields: 0 country code, 1 to 3
        /// name parts, 4 gender and child marker, 5 document type, 6 document number, 7 birthdate
        /// as yyyyMMdd, 8 personal number. Rows with fewer fields are skipped.
        /// </summary>
        private async Task<object> GenerateCustomersListCollection(IEnumerable<string> customersData)
        {
            List<ICustomer> customers = new List<ICustomer>();
            ICustomersDatabaseService customersDbService = _container.Resolve<ICustomersDatabaseService>();
            foreach (string customerData in customersData)
            {
                var rowParts = customerData.Split(';');
                if (rowParts.Length < 9)
                    continue;
                // Looks up an existing customer only when the personal number and all three name
                // parts are given.
                if (!string.IsNullOrEmpty(rowParts[8])
                     && !string.IsNullOrEmpty(rowParts[1])
                     && !string.IsNullOrEmpty(rowParts[2])
                     && !string.IsNullOrEmpty(rowParts[3]))
                {
                    // The stored name is the three name parts joined by single spaces, the same
                    // form used for new customers below.
                    var exitingCustomer = await customersDbService.GetCustomerByName(rowParts[1] + " " + rowParts[2] + " " + rowParts[3]);
                    // A name match is reused when the stored customer has no personal number or
                    // the same one; otherwise a new customer is made.
                    if (exitingCustomer != null
                        && (string.IsNullOrEmpty(exitingCustomer.PersonalNumber)
                        || (exitingCustomer.PersonalNumber == rowParts[8] && !string.IsNullOrEmpty(rowParts[8]))))
                    {
                        customers.Add(exitingCustomer);
                        continue;
                    }
                }
                var newCustomer = _container.Resolve<ICustomer>();
                newCustomer.Name = rowParts[1] + " " + rowParts[2] + " " + rowParts[3];
                newCustomer.PersonalNumber = rowParts[8];
                if (newCustomer.Birthdate.HasValue)
                {
                    if ((DateTime.Now.Year - newCustomer.Birthdate.Value.Year) > 100)
                    {
                        newCustomer.Birthdate = newCustomer.Birthdate.Value.AddYears(100);
                    }
                }
                if (!string.IsNullOrEmpty(rowParts[4]))
                {
                    // First letter F gives Female, any other letter Male; "CH" right after it
                    // marks a child, so "FCH" is a female child.
                    newCustomer.Gender = rowParts[4].Substring(0, 1) == "F" ? GenderType.Female : GenderType.Male;
                    newCustomer.IsChild = rowParts[4].Length > 2 && rowParts[4].Substring(1, 2) == "CH";
                }
                if (!string.IsNullOrEmpty(rowParts[7]))
                {
                    try
                    {
                        // yyyyMMdd; a value that does not parse to a date is ignored and the
                        // birthdate stays unset.
                        newCustomer.Birthdate = new DateTime(int.Parse(rowParts[7].Substring(0, 4)), int.Parse(rowParts[7].Substring(4, 2)), int.Parse(rowParts[7].Substring(6, 2)));
                    }
                    catch (Exception)
                    { }
                }
                if (!string.IsNullOrEmpty(rowParts[0]))
                {
                    // An unknown country code falls back to the "bg" country's name; only code
                    // "bg", in any letter case, counts as domestic.
                    var nationality = await customersDbService.CreateService<ICountriesDatabaseService>().GetCountryNameByCode(rowParts[0]);
                    if (nationality == null)
                        nationality = await customersDbService.CreateService<ICountriesDatabaseService>().GetCountryNameByCode("bg");
                    newCustomer.Nationality = nationality != null ? nationality.Name : null;
                    newCustomer.CustomerNationality = "bg" != rowParts[0].ToLower() ? CustomerNationality.Foreign : CustomerNationality.Domestic;
                }
                if (!string.IsNullOrEmpty(rowParts[5]))
                {
                    // The document type comes from the code in field 5 and may be null for an
                    // unknown code; the identity document type is always Passport.
                    var identityDocument = _container.Resolve<IIdentityDocument>();
                    identityDocument.DocumentType = await customersDbService.CreateService<IDocumentTypesDatabaseService>().GetContextNomenclatureAsync(GetRequestDocumentTypeValue(rowParts[5]));
                    identityDocument.IdentityDocumentType = customersDbService.CreateService<IIdentityDocumentsDatabaseService>().GetContextIdentityDocumentType(IdentityDocumentTypeEnum.Passport);
                    identityDocument.Number = rowParts[6];
                    identityDocument.IssuedFrom = string.Empty;
                    newCustomer.IdentityDocuments.Add(identityDocument);
                }
                // Each new customer gets the next customer number and is saved at once, then
                // reloaded in the service's context before being added to the list.
                customersDbService.AddItem(newCustomer);
                newCustomer.Number = customersDbService.GetNextCustomerNumber();
                await customersDbService.SaveChangesAsync();
                customers.Add(await customersDbService.GetContextCustomerAsync(newCustomer));
            }
            return customers;
        }

        /// <summary>
        /// Maps PA, DL and ID to the document type whose description equals the matching translated
        /// label; any other code gives null.
        /// </summary>
        private IDocumentType GetRequestDocumentTypeValue(string v)
        {
            IDocumentTypesDatabaseService documentTypeService = _container.Resolve<IDocumentTypesDatabaseService>();
            if (v == "PA")
            {
                return documentTypeService.GetAll().FirstOrDefault(p => p.Description == Translator.GetString("strIdentityDocumentTypePassport"));
            }
            else if (v == "DL")
            {
                return documentTypeService.GetAll().FirstOrDefault(p => p.Description == Translator.GetString("strIdentityDocumentTypeDrivingLicense"));
            }
            else if (v == "ID")
            {
                return documentTypeService.GetAll().FirstOrDefault(p => p.Description == Translator.GetString("strIdentityDocumentTypeCard"));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads twelve digits as two-digit year after 2000, month, day, hour, minute, second;
        /// shorter or non-numeric text throws.
        /// </summary>
        object GetDateTimeValue(string v)
        {
            return new DateTime(int.Parse(v.Substring(0, 2)) + 2000,
               int.Parse(v.Substring(2, 2)), int.Parse(v.Substring(4, 2)),
               int.Parse(v.Substring(6, 2)), int.Parse(v.Substring(8, 2)), int.Parse(v.Substring(10, 2)));
        }

        /// <summary>
        /// Only an exact "Y" is true.
        /// </summary>
        private bool GetBooleanValue(string v)
        {
            if (v == "Y")
                return true;
            return false;
        }

        /// <summary>
        /// Both comma and dot become the configured separator before the current-culture decimal
        /// conversion, so either mark works as decimal point.
        /// </summary>
        private decimal GetRequestDecimalValue(string v)
        {
            return Convert.ToDecimal(v.Replace(",", GlobalVariables.seperator).Replace(".", GlobalVariables.seperator));
        }

        /// <summary>
        /// The stay's state from its A8 code (A checked in, B guaranteed, R confirmed reservation);
        /// null for any other code, so the stay keeps the default state.
        /// </summary>
        private OperationStateType? ConvertToOperationState(string v)
        {
            switch (v)
            {
                case "A":
                    return OperationStateType.CheckedIn;
                case "B":
                    return OperationStateType.Guaranteed;
                case "R":
                    return OperationStateType.ConfirmedReservation;
                default:
                    return null;
            }
        }

        /// <summary>
        /// C is card, B bank transfer, BC virtual card; any other code, including lower case, is
        /// cash.
        /// </summary>
        private PaymentTypeType ConvertToPaymentType(string v)
        {
            switch (v)
            {
                case "C":
                    return PaymentTypeType.Card;
                case "B":
                    return PaymentTypeType.BankTransfer;
                case "BC":
                    return PaymentTypeType.VirtualCard;
                default:
                    return PaymentTypeType.Cash;
            }
        }

        /// <summary>
        /// Plain tokens: "TANG" for the message head and "ER" for errors.
        /// </summary>
        private string GetMessageItemFromType(TANGCommandItemsEnum tangItem)
        {
            switch (tangItem)
            {
                case TANGCommandItemsEnum.TANG:
                    return "TANG";
                case TANGCommandItemsEnum.ERROR:
                    return "ER";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same tokens behind an STX character, as they appear when a frame starts with one.
        /// </summary>
        private string GetMessageItemFromTypeLS(TANGCommandItemsEnum tangItem)
        {
            switch (tangItem)
            {
                case TANGCommandItemsEnum.TANG:
                    return "\u0002TANG";
                case TANGCommandItemsEnum.ERROR:
                    return "\u0002ER";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Two-letter link-control codes; LA heads every success reply.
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
                    return "";
            }
        }
    }
}
