/*
 * Sends the hotel's current room occupants and open charges to an external TV system over HTTP
 * whenever the TV system or the active company changes and the local TV-system setting is on. The
 * event handler first loads the first configured account's user name and password into fields. A
 * background task then logs in with them in two steps: it fetches a token, then sends the user
 * name with a SHA-1 hash of token plus password to get a session id. With that session it posts a
 * form-encoded rooms payload, then logs in again and posts a bills payload. Each payload is JSON
 * keyed by room number, built from today's active operations. GetAccountData must run before
 * GetSessionId, because the login reads the credentials it stores.
 */
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Services.Extentions;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.TVSystem;
using Telbebex.Prism.Events;
using Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.TVSystems.DigitalVision
{
    public class DigitalVisionService : TVSystemBaseService
    {
        public const string BASE_URL = "http://ihsia.net/cgi-bin/telbebex.cgi";
        /// <summary>
        /// Values sent in the form's type field, so the receiver can tell the rooms post from the
        /// bills post.
        /// </summary>
        public const string ROOMS_TYPE_REQUEST = "rooms";
        public const string BILLS_TYPE_REQUEST = "bills";
        /// <summary>
        /// The local pair is used only when a guest's country full code equals LOCAL_COUNTRY_CODE;
        /// any other code gets the foreigner pair.
        /// </summary>
        public const string LOCAL_MALE_GREETING = "г-н";
        public const string LOCAL_FEMALE_GREETING = "г-жа";
        public const string FOREIGNER_MALE_GREETING = "mr";
        public const string FOREIGNER_FEMALE_GREETING = "mrs";
        public const string LOCAL_COUNTRY_CODE = "BGR";

        private readonly object _lockable;

        private IUnityContainer _container;

        private bool isStartedAlready;
        private bool isTVSystemActive;
        /// <summary>
        /// Filled by GetAccountData from the first configured account and read by GetSessionId. If
        /// no account is configured, the values from a previous load are kept.
        /// </summary>
        private string userName;
        private string paswword;

        /// <summary>
        /// Gets the address of the TV system: the local setting TVSystemBaseUrl, else <see cref="BASE_URL"/>.
        /// </summary>
        private string BaseUrl => _container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKey.TVSystemBaseUrl) as string ?? BASE_URL;

        public DigitalVisionService(IUnityContainer unityContainer)
        {
            _container = unityContainer;
            _lockable = new object();
            isStartedAlready = false;

            // Both events go to the same handler, so switching the TV system or the active company
            // triggers a full resend of rooms and bills.
            _container.Resolve<IEventAggregator>().GetEvent<TVSystemChangedEvent>().Subscribe(OnTVSystemChanged);
            _container.Resolve<IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Subscribe(OnTVSystemChanged);
        }

        public override string GetTokenRequest()
        {
            return BaseUrl;
        }

        /// <summary>
        /// The user name and the hashed password are put into the query string as they are, without
        /// escaping.
        /// </summary>
        public override string GetSessionIdRequest(string user, string password)
        {
            return $"{BaseUrl}?type=login&user={user}&pass={password}";
        }

        public string SendDataRequest(string session, string type, string data)
        {
            return $"{BaseUrl}?type={type}&session={session}&data={data}";
        }

        private bool IsTVSystemActive()
        {
            // A missing setting, or one that does not parse as a boolean, leaves result false, so
            // the service stays idle.
            bool.TryParse(_container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKey.TVSystemConfigurationIsActive)?.ToString(), out bool result);
            return result;
        }

        private void OnTVSystemChanged(object o)
        {
            if (!IsTVSystemActive())
                return;

            // Credentials must be loaded before the send starts, since the login inside it reads
            // userName and paswword.
            GetAccountData();
            // The returned task is not awaited, so the handler returns while the HTTP requests are
            // still running.
            SendTVSystemDataAsync();
        }

        private async Task SendTVSystemDataAsync()
        {
            // An empty session id means the login failed. Each block below checks for it and then
            // skips its post.
            var sessionId = await GetSessionId();

            using (var client = new HttpClient())
            {
                // Rooms
                try
                {
                    if (!string.IsNullOrEmpty(sessionId))
                    {

                        var roomsData = await GetRoomsData();

                        var roomContent = new StringContent(
                            $"type={Uri.EscapeDataString(ROOMS_TYPE_REQUEST)}&session={Uri.EscapeDataString(sessionId)}&data={Uri.EscapeDataString(roomsData)}",
                            Encoding.UTF8,
                            "application/x-www-form-urlencoded"
                        );

                        // Rooms go out first; a non-OK status or any exception returns from the
                        // method, so the bills post is skipped as well.
                        var response = await client.PostAsync(BaseUrl, roomContent);
                        if (response.StatusCode != HttpStatusCode.OK)
                            return;

                        var responseRoom = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception)
                {
                    return;
                }

                // Bills
                try
                {
                    // A fresh login is done for the bills post instead of reusing the rooms
                    // session.
                    sessionId = await GetSessionId();

                    if (!string.IsNullOrEmpty(sessionId))
                    {
                        var billsData = await GetBillsData();

                        var billsContent = new StringContent(
                            $"type={Uri.EscapeDataString(BILLS_TYPE_REQUEST)}&session={Uri.EscapeDataString(sessionId)}&data={Uri.EscapeDataString(billsData)}",
                            Encoding.UTF8,
                            "application/x-www-form-urlencoded"
                        );

                        var response = await client.PostAsync(BaseUrl, billsContent);
                        if (response.StatusCode != HttpStatusCode.OK)
                            return;

                        var responseBills = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Performs a two-step login and returns the session id, or an empty string when any HTTP
        /// call fails, returns a non-OK status or yields JSON that cannot be read.
        /// </summary>
        private async Task<string> GetSessionId()
        {
            var sessionId = string.Empty;

            using (var client = new HttpClient())
            {
                //Step 1
                var url = GetTokenRequest();
                HttpResponseMessage response;
                try
                {
                    // Step 1 is a plain GET of the base address, whose JSON body is expected to
                    // carry a Token.
                    response = await client.GetAsync(url);

                    if (response.StatusCode != HttpStatusCode.OK)
                        return sessionId;
                }
                catch (Exception)
                {
                    return sessionId;
                }

                TokenDTO tokenJson = null;

                var jsonString = await response.Content.ReadAsStringAsync();
                try
                {
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        tokenJson = JsonConvert.DeserializeObject<TokenDTO>(jsonString);
                    }
                }
                catch (JsonSerializationException)
                {
                    return sessionId;
                }
                catch (JsonReaderException)
                {
                    return sessionId;
                }

                //Step 2
                try
                {
                    // A null tokenJson, from an empty body, throws here; the catch below turns
                    // that into an empty session id.
                    if (!string.IsNullOrEmpty(tokenJson.Token))
                    {
                        // Example: token "abc" and password "pw" hash the UTF-8 text "abcpw" into
                        // 40 lowercase hex characters, which are sent as pass.
                        var hashedPassword = HashPassword(tokenJson.Token, paswword);

                        url = GetSessionIdRequest(userName, hashedPassword);
                        response = await client.GetAsync(url);

                        if (response.StatusCode != HttpStatusCode.OK)
                            return sessionId;
                    }
                }
                catch (Exception)
                {
                    return sessionId;
                }

                SessionDTO session = null;

                jsonString = await response?.Content?.ReadAsStringAsync();
                try
                {
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        session = JsonConvert.DeserializeObject<SessionDTO>(jsonString);
                    }
                    // Only the two JSON exception types are caught around this assignment.
                    sessionId = session.Session;
                }
                catch (JsonSerializationException)
                {
                    return sessionId;
                }
                catch (JsonReaderException)
                {
                    return sessionId;
                }
            }
            return sessionId;
        }

        /// <summary>
        /// Builds a JSON object keyed by room number. If two rooms share a number, the later one
        /// replaces the earlier. Language is written under the key isFinal and Title under Charge.
        /// </summary>
        private string ConvertRoomsToJson(List<RoomDTO> rooms)
        {
            var roomsDict = new Dictionary<string, object>();
            foreach (var room in rooms)
            {
                roomsDict[room.Number] = new
                {
                    Titular = room.Titular,
                    isFinal = room.Language,
                    Charge = room.Title
                };
            }

            return JsonConvert.SerializeObject(roomsDict, Formatting.Indented);
        }

        /// <summary>
        /// Builds a JSON object mapping each room number to an array of its charge lines. A later
        /// bill with the same room number replaces the earlier one, which matches
        /// AddGroupAdvanceToBill appending to the last bill for a room.
        /// </summary>
        private string ConvertBillsToJson(List<BillDTO> bills)
        {
            var billsDict = new Dictionary<string, List<object>>();
            foreach (var bill in bills)
            {
                var detailsList = new List<object>();
                foreach (var detail in bill.Details)
                {
                    detailsList.Add(new
                    {
                        Timestamp = detail.Timestamp,
                        Name = detail.Name,
                        Price = detail.Price,
                        Quantity = detail.Quantity,
                    });
                }

                billsDict[bill.RoomNumber] = detailsList;
            }

            return JsonConvert.SerializeObject(billsDict, Formatting.Indented);
        }

        /// <summary>
        /// Also stores the active flag in isTVSystemActive. The flag is left unchanged when the
        /// setting is missing.
        /// </summary>
        private void GetAccountData()
        {
            var config = _container.Resolve<IConfigurationServiceBase>();

            var isActiveConfig = config.GetLocalConfiguration(ConfigurationKey.TVSystemConfigurationIsActive);
            var accounts = config.LoadFromLocalConfiguration<ITVSystemAccount>(ConfigurationKey.TVSystemConfiguration, _container);
            if (isActiveConfig != null)
            {
                bool.TryParse(isActiveConfig.ToString(), out isTVSystemActive);
            }

            if (accounts != null && accounts.Any())
            {
                // Only the first configured account is used; any others are ignored.
                userName = accounts.FirstOrDefault()?.UserName;
                paswword = accounts.FirstOrDefault()?.Password;
            }
        }

        /// <summary>
        /// Lists every room, but only rooms with a paid operation today get a titular, language and
        /// title. All other rooms are sent with those values null.
        /// </summary>
        private async Task<string> GetRoomsData()
        {
            List<RoomDTO> roomDTOs = new List<RoomDTO>();
            var operations = _container.Resolve<IOperationsDatabaseService>().GetAllActiveOperationsByDate(DateTime.Now).ToList();
            var allRooms = _container.Resolve<IRoomsDatabaseService>().GetAllRooms();
            var countriesService = _container.Resolve<ICountriesDatabaseService>();

            foreach (var room in allRooms)
            {
                RoomDTO roomDTO = new RoomDTO();
                roomDTO.Number = room.Number;
                // Rooms are matched to operations by OperationItemId, not by room number.
                roomDTO.RoomId = room.OperationItemId;

                roomDTOs.Add(roomDTO);
            }

            foreach (var operation in operations.Where(op => op.State.Identifier == (int)OperationState.Paid))
            {
                // If several paid operations point at the same room, the last one processed wins.
                var roomDTO = roomDTOs.FirstOrDefault(r => r.RoomId == operation.OperationItem.OperationItemId);
                if (roomDTO != null)
                {
                    // The titular is the customer on the operation's first account of type Room.
                    var titular = operation.Accounts.FirstOrDefault(a => a.OperationAccountType == OperationAccountType.Room)?.Customer;

                    roomDTO.Titular = titular?.Name;

                    if (titular == null)
                        continue;

                    // The country is looked up by the nationality text. If no country is found, it
                    // falls back to the code "BG", so Language and Title are still set.
                    var country = await countriesService.GetCountryByName(titular.Nationality);

                    if (country == null)
                        country = await countriesService.GetCountryNameByCode("BG");

                    roomDTO.Language = country.FullCode;

                    // The gender enum is passed as an int; GetTitleByGender treats 0 as male.
                    roomDTO.Title = GetTitleByGender(country.FullCode, (int)titular.Gender);
                }
            }

            return ConvertRoomsToJson(roomDTOs);
        }

        private async Task<string> GetBillsData()
        {
            List<BillDTO> billDTOs = new List<BillDTO>();
            var operations = _container.Resolve<IOperationsDatabaseService>().GetAllActiveOperationsByDate(DateTime.Now).ToList();

            // Takes the VAT group of the first reserve-item detail across all operations. It is 0
            // when there is none, and GetOperationsGroupCount compares against it.
            int roomVatGroupId = operations
                .SelectMany(op => op.Accounts)
                .SelectMany(a => a.AccountDetails)
                .Where(ad =>
                ad.OperationItem?.ServiceAndItem?.Identifier == ServiceAndItemsType.ReserveItem
                && ad.OperationItem?.ServiceAndItem?.VatGroup != null)
                .Select(ad => ad.OperationItem.ServiceAndItem.VatGroup.VatGroupId)
                .FirstOrDefault();

            var groupAdvances = await GetGroupAdvence(operations);

            var operationsGroupCount = GetOperationsGroupCount(operations, roomVatGroupId);

            foreach (var operation in operations)
            {
                BillDTO billDTO = new BillDTO();
                List<BillDetail> billDetails = new List<BillDetail>();

                billDTO.RoomNumber = (operation.OperationItem as IRoom).Number;

                // Only active account details become bill lines; cancelled ones are left out.
                foreach (var accountDetail in operation.Accounts.SelectMany(ac => ac.AccountDetails.Where(ad => ad.StatusId == (int)CommonStatuses.Active)))
                {
                    var isAdvance = accountDetail.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.Advance;
                    decimal leftAmount = default(decimal);

                    if (isAdvance)
                    {
                        // For an advance, leftAmount is the prepayment amount minus its active
                        // payments. Example: 200 prepaid with 150 already used leaves 50, sent as
                        // a line priced -50. Fully used advances are skipped.
                        leftAmount = accountDetail.Prepayment.Amount - accountDetail.Prepayment?.OperationPayments?.Where(op => op.StatusId == (int)CommonStatuses.Active).Sum(p => p.Amount) ?? 0;

                        if (leftAmount <= 0)
                        {
                            continue;
                        }
                    }

                    var payments = new List<IOperationPayment>(accountDetail.Payments.Where(p => p.StatusId == (int)CommonStatuses.Active));

                    // The amount still owed is (custom price or price, plus price-rule amount)
                    // times quantity, minus active payments. Example: price 50, rules 5, quantity
                    // 2, payments 60 gives 110 - 60 = 50.
                    decimal paymentAmount = ((accountDetail.CustomPrice ?? accountDetail.Price) + (accountDetail.PriceRulesAmount ?? 0)) * accountDetail.Quantity + payments
                        .Sum(s => s.Amount) * -1;
                    paymentAmount = Math.Round(paymentAmount, 2);

                    BillDetail billDetail = new BillDetail
                    {
                        Timestamp = accountDetail.Date,
                        Quantity = (int)accountDetail.Quantity,
                        Price = isAdvance ? leftAmount * -1 : paymentAmount,
                        Name = isAdvance  ? Translator.GetString("strPaidAdvance") : accountDetail.OperationItem.ServiceAndItem.Description,
                    };
                    
                    // A line is kept when something is still owed, or when it is an advance on a
                    // paid operation. Fully paid charges therefore do not appear.
                    if (paymentAmount > 0 || (isAdvance && operation.State.Identifier == (int)OperationState.Paid))
                        billDetails.Add(billDetail);
                }

                billDTO.Details = billDetails;

                billDTOs.Add(billDTO);
            }

            // Group advances are added only when at least one group has an unused advance and at
            // least one group has members still owing for the room.
            if (groupAdvances.Any() && operationsGroupCount.Any())
            {
                AddGroupAdvanceToBill(operations, billDTOs, groupAdvances, operationsGroupCount);
            }

            return ConvertBillsToJson(billDTOs);
        }

        /// <summary>
        /// For each paid operation in a group, appends that group's advance split evenly across the
        /// counted members to the bill of the operation's room. Example: a group advance of -300
        /// with 3 counted members adds -100.00 to each member's bill.
        /// </summary>
        private void AddGroupAdvanceToBill(List<IOperation> operations, List<BillDTO> billDTOs, Dictionary<int, decimal> groupAdvances, Dictionary<int, int> groupCount)
        {
            var operationsMember = operations.Where(op => op.OperationGroup != null && op.State.Identifier == (int)OperationState.Paid);
            foreach (var oper in operationsMember)
            {
                var groupId = oper.OperationGroup.OperationGroupId;
                var roomNumber = (oper.OperationItem as IRoom).Number;

                // The date of the group account's first active advance detail becomes the line's
                // timestamp. Without such a detail no line is added.
                var groupAdvanceDetail = GetGroupAdvanceByGroupId(operations, groupId);
                if (groupAdvanceDetail != null && groupAdvances.ContainsKey(groupId) && groupCount.ContainsKey(groupId))
                {
                    BillDetail billDetail = new BillDetail
                    {
                        Timestamp = groupAdvanceDetail.Date,
                        Quantity = 1,
                        Price = Math.Round(groupAdvances[groupId] / groupCount[groupId], 2),
                        Name = Translator.GetString("strPaidAdvance")
                    };

                    // Goes to the last bill with this room number, the same bill that
                    // ConvertBillsToJson keeps for duplicate numbers.
                    billDTOs?.LastOrDefault(b => b.RoomNumber == roomNumber)?.Details?.Add(billDetail);
                }
            }
        }

        /// <summary>
        /// Computes the amount still owed on one detail. Unlike the bill lines, it leaves out
        /// PriceRulesAmount. Example: price 80, quantity 1, payments 80 gives 0.
        /// </summary>
        private decimal GetAccountDetailLeftAmount(IOperationAccountDetail detail)
        {
            int modificator = -1;

            var payments = new List<IOperationPayment>(detail.Payments.Where(p => p.StatusId == (int)CommonStatuses.Active));

            var sum = (detail.CustomPrice ?? detail.Price) * detail.Quantity;

            decimal paymentAmount = sum + (payments.Sum(s => s.Amount) * modificator);

            return Math.Round(paymentAmount, 2);
        }

        /// <summary>
        /// Returns, per group id, the sum of the group account's advances whose prepayment has no
        /// payments yet. Only negative sums are kept, so groups without an unused advance do not
        /// appear.
        /// </summary>
        private async Task<Dictionary<int, decimal>> GetGroupAdvence(List<IOperation> operations)
        {
            // Distinct keeps a shared group account from being summed once per member operation.
            var operationAccounts = operations.Where(op => op.OperationGroup != null && op.State.Identifier == (int)OperationState.Paid)
                .Select(op => op.OperationGroup.OperationAccount).Distinct();

            var advances = new Dictionary<int, decimal>();
            foreach (var account in operationAccounts)
            {
                int? groupId = account?.OperationGroup?.OperationGroupId;
                // Group id 0 is treated like a missing group.
                if (groupId != null && groupId != 0)
                {
                    decimal sumAdnvances = (await _container.Resolve<IOperationAccountDatabaseService>().GetAllAdvancesByAccount(account))
                        .Where(ad => ad.Prepayment !=null && !ad.Prepayment.OperationPayments.Any()).Sum(d => d.Price);

                    if (sumAdnvances < 0)
                    {
                        advances.Add(groupId.Value, sumAdnvances);
                    }
                }

            }

            return advances;
        }

        /// <summary>
        /// Counts, per group id, the paid grouped operations in which every account has at least
        /// one detail in the room VAT group with an amount still owed. This count divides the group
        /// advance.
        /// </summary>
        private Dictionary<int, int> GetOperationsGroupCount(List<IOperation> operations, int roomVatgroupId)
        {
            // An operation whose accounts fail that test is left out of the count. As a result, a
            // group advance is split only among members that still owe room charges.
            var groupCountDict = operations
                .Where(op => op.OperationGroup != null && op.State.Identifier == (int)OperationState.Paid
                       && op.Accounts.All(a =>
                           a.AccountDetails.Any(ad =>
                               ad.OperationItem?.ServiceAndItem?.VatGroup?.VatGroupId == roomVatgroupId &&
                               GetAccountDetailLeftAmount(ad) > 0
                           )
                       )
                )
                .GroupBy(op => op.OperationGroup?.OperationGroupId)
                .Where(g => g.Key.HasValue)
                .ToDictionary(group => group.Key.Value, group => group.Count());

            return groupCountDict;
        }

        /// <summary>
        /// Finds the first operation of the group whose group account has details, and returns that
        /// account's first active advance detail, or null.
        /// </summary>
        private IOperationAccountDetail GetGroupAdvanceByGroupId(List<IOperation> operations, int groupId)
        {
            var groupDetailOperation = operations.FirstOrDefault(op => op.OperationGroup != null && op.OperationGroup.OperationGroupId == groupId
            && op.OperationGroup.OperationAccount != null && op.OperationGroup.OperationAccount.AccountDetails.Any());

            if (groupDetailOperation == null)
                return null;

            return groupDetailOperation.OperationGroup.OperationAccount.AccountDetails
                .FirstOrDefault(ad => ad.StatusId == (int)CommonStatuses.Active && ad.OperationItem?.ServiceAndItem?.Identifier == ServiceAndItemsType.Advance);
        }

        /// <summary>
        /// A gender value of 0 gives the male greeting; any other value gives the female one.
        /// </summary>
        private string GetTitleByGender(string code, int isMale)
        {
            switch (code)
            {
                case LOCAL_COUNTRY_CODE:
                    return isMale == 0
                        ? LOCAL_MALE_GREETING
                        : LOCAL_FEMALE_GREETING;

                default:
                    return isMale == 0
                        ? FOREIGNER_MALE_GREETING
                        : FOREIGNER_FEMALE_GREETING;
            }
        }

        private string HashPassword(string token, string password)
        {
            // The token is placed before the password; reversing the order would produce a
            // different hash.
            string combinedString = token + password;

            string hashedPassword = string.Empty;
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(combinedString));
                var builder = new StringBuilder();
                foreach (var b in hash)
                {
                    // Each byte becomes two lowercase hex digits, so the 20-byte SHA-1 result
                    // gives a 40-character string.
                    builder.Append(b.ToString("x2"));
                }
                hashedPassword = builder.ToString();
            }
            return hashedPassword.ToLower();

        }
    }
}
