/*
 * Polls the HotelRunner channel manager every two minutes and keeps an in-memory list of
 * reservations that still need to be turned into local operations. Active locations are grouped by
 * HotelRunner property id, and each group's reservation pages are fetched through the rate
 * limiter. Each reservation is compared against stored operations: the list entry is then kept,
 * added, replaced or dropped, and UI notifications and the change event follow.
 * SaveOnlineReservation turns a listed booking into a local reservation by finding a free room,
 * building operation options and calling the operations service. A company switch stops the timer
 * and replaces the dictionary, and any poll still running notices the new instance and quits.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Framework.Core.Events;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Events;
using Telbebex.Hotel.Core.Helpers;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using ReservationDTO = Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner.ReservationDTO;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels;
using Unity;
using Newtonsoft.Json;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.View;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Prism.Events;
using Telbebex.Core.Events;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.HotelRunner
{

    /// <summary>
    /// Bookings is the only public view of the pending list, so consumers react to
    /// ReservationDataChanged and then re-read it.
    /// </summary>
    public class ReservationService : HotelRunnerService, IHotelRunnerReservationService, IOnlineReservationsService
    {
        private readonly IUnityContainer _container;
        /// <summary>
        /// Lock object for the started check in Start; Stop writes isStartedAlready without taking
        /// it.
        /// </summary>
        private object _lockable;
        /// <summary>
        /// True after the first Start until Stop. While true, Start runs a single immediate poll
        /// instead of creating a second timer.
        /// </summary>
        private bool isStartedAlready;
        /// <summary>
        /// Busy flag for the timer callback, so a tick that fires while a poll is still running is
        /// skipped rather than overlapped.
        /// </summary>
        private bool isCurrentlyReviseOperations;
        /// <summary>
        /// Pending bookings keyed by HotelRunner reservation id (BookingId). The whole instance is
        /// replaced on a company change, and GetReservationsAsync relies on that reference identity
        /// to detect the switch.
        /// </summary>
        private ConcurrentDictionary<int, IBooking> _reservations;
        /// <summary>
        /// Sent as per_page on each request, so a property with 40 reservations in the update
        /// window needs three pages (15, 15, 10).
        /// </summary>
        private const int MAX_RESERVATIONS_PER_PAGE = 15;
        /// <summary>
        /// Every HTTP GET of the poll goes through this service's ExecuteAsync.
        /// </summary>
        private readonly IApiRateLimiterService _rateLimitService;

        /// <summary>
        /// Raised with EventArgs.Empty after the pending list changes. SaveOnlineReservation also
        /// raises it just before removing a booking.
        /// </summary>
        public event EventHandler ReservationDataChanged;
        /// <summary>
        /// Created by Start and disposed by Stop. After Stop it still holds the disposed instance.
        /// </summary>
        public Timer Timer { get; private set; }

        /// <summary>
        /// Reads the field on each access, so after a company switch it returns the new, initially
        /// empty, dictionary's values.
        /// </summary>
        public IEnumerable<IBooking> Bookings => _reservations.Values;

        /// <summary>
        /// Construction only subscribes to company changes and resolves the rate limiter. Polling
        /// starts when Start is called or when a company change finds the feed switched on.
        /// </summary>
        public ReservationService(IUnityContainer container)
        {
            _container = container;
            _lockable = new object();
            _reservations = new ConcurrentDictionary<int, IBooking>();
            _container.Resolve<IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Subscribe(OnActiveCompanyChangedEventHandler);
            _rateLimitService = container.Resolve<IApiRateLimiterService>();
        }

        /// <summary>
        /// One full poll. For each HotelRunner property it pages through recently updated
        /// reservations and reconciles each one with stored operations. When done it hands
        /// single-room pending bookings to the mobile notification service. Failures end only the
        /// current property's paging.
        /// </summary>
        private async Task GetReservationsAsync()
        {
            // A single client serves all requests of this poll and is disposed when the method
            // returns.
            using var client = new HttpClient();
            // The pending list this poll fills; a company switch replaces it and ends the poll.
            var pollReservations = _reservations;

            IHotelRunnerService _hotelRunnerService = _container.Resolve<IHotelRunnerService>();
            // Only active, HotelRunner-enabled locations with a non-empty HRId count. Locations
            // that share an HRId form one group, so three locations with ids A, A and B give two
            // paginated fetches, and the first two share one booking's location list.
            var locationsGroupedByHRId = (await _container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync())
                .Where(l => l.IsHRActive && !string.IsNullOrEmpty(l.HRId)).GroupBy(location => location.HRId)
                .ToDictionary(group => group.Key, group => group.ToList());

            foreach (var pair in locationsGroupedByHRId)
            {
                // HotelRunner pages are numbered from 1.
                int currentPage = 1;
                bool hasMorePages = true;

                while (hasMorePages)
                {
                    // The token comes from the group's first location. Tokens on the other
                    // locations of the same group are never used.
                    string token = pair.Value.FirstOrDefault()?.Token;
                    string hrId = pair.Key;

                    // Without a token the whole group is skipped. Setting the flag and breaking
                    // both leave the while loop.
                    if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(hrId))
                    {
                        hasMorePages = false;
                        break;
                    }

                    // The update window starts ten days before today's local date, formatted
                    // yyyy-MM-dd. Each poll therefore re-reads reservations touched in that
                    // window, which is why the checks below must tolerate seeing the same
                    // reservation again.
                    string fromUpdateDate = DateTime.Now.Date.AddDays(-10).ToString("yyyy-MM-dd");
                    // The endpoint, token and property id come from GenerateRequestURL, and paging
                    // and filter parameters are appended as query text.
                    var requestUrl = $"{_hotelRunnerService.GenerateRequestURL(ApiEndpoints.GetReservationsComponent, token, hrId)}" +
                        $"&per_page={MAX_RESERVATIONS_PER_PAGE}&undelivered=false&page={currentPage}&from_last_update_date={fromUpdateDate}";

                    try
                    {
                        // Sends the GET through the rate limiter. ConfigureAwait(false) lets the
                        // rest of the poll continue on a pool thread rather than the UI context.
                        HttpResponseMessage response = await _rateLimitService.ExecuteAsync(async () =>
                      {
                          return await client.GetAsync(requestUrl).ConfigureAwait(false); 
                      });

                        // A null or non-200 response ends paging for this property. continue goes
                        // back to the loop test, which is now false, so the next group starts.
                        if (response == null || response.StatusCode != HttpStatusCode.OK)
                        {
                            hasMorePages = false;
                            continue;
                        }

                        var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // An empty body also ends paging, through the assignment after this block.
                        if (!string.IsNullOrEmpty(responseBody))
                        {
                            // Malformed JSON throws here and is caught by the handlers below,
                            // which end this property's paging.
                            ReservationResponseDTO reservationsResponse = JsonConvert.DeserializeObject<ReservationResponseDTO>(responseBody);

                            // Each reservation goes through a chain of cases, and the first one
                            // that matches wins: already saved and unchanged; not active or
                            // already past; saved but changed; known with a new revision; new. A
                            // reservation already listed with the same message uid matches none of
                            // them and is left as it is.
                            foreach (ReservationDTO r in reservationsResponse.Reservations)
                            {
                                // Looks up stored operations by HotelRunner reservation id and
                                // message uid.
                                var operations = await _container.Resolve<IOperationsDatabaseService>().GetOperationsForRevision(r.ReservationId, r.MessageUid);
                                // After every database await, a replaced dictionary means the
                                // company changed. The poll then returns without touching the new
                                // list, and the mobile notification step is skipped as well.
                                if (!ReferenceEquals(pollReservations, _reservations))
                                    return;
                                // All stored operations carry this exact UpdatedAt, so the
                                // reservation is already imported and unchanged. It leaves the
                                // pending list, and its operations are re-published to the
                                // occupancy plan.
                                if (operations?.Any() == true && operations.All(op => op.Reservation.LastModifiedDate == r.UpdatedAt))
                                {
                                    RemoveAllReadyRecievedReservations(r);
                                    UpdateOcupacyPlan(operations);
                                    continue;
                                }

                                // Maps HotelRunner's state text to the local operation state used
                                // by the checks below.
                                OperationStateType status = _container.Resolve<IStatusConverter>().GetHRRevisionStatus(r.State);

                                // True when every room's check-in date is before today. A
                                // reservation with no rooms also yields true, because All on an
                                // empty list is true.
                                bool allRoomsDepart = r.Rooms.All(i => i.CheckinDate.Date < DateTime.Now.Date);

                                // Only confirmed or deleted reservations that are not all in the
                                // past stay on. Anything else is dropped, and any stored
                                // operations are re-published. UpdateOcupacyPlan ignores null or
                                // empty input.
                                if ((status != OperationStateType.ConfirmedReservation && status != OperationStateType.Deleted) || allRoomsDepart)
                                {
                                    RemoveAllReadyRecievedReservations(r);
                                    UpdateOcupacyPlan(operations);
                                    continue;
                                }

                                IBooking booking = ConvertReservationToBooking(r, pair);
                                //  Check if there is operation saved, but not revised
                                if (operations.Any())
                                {
                                    // Operations exist but their modification dates differ, so the
                                    // revision service decides. A notification means the change
                                    // needs the user's attention; null means nothing remains
                                    // pending.
                                    INotification notification = await _container.Resolve<IOperationsDatabaseService>().ReviseOperations(operations.ToList(), booking, status);
                                    if (!ReferenceEquals(pollReservations, _reservations))
                                        return;

                                    if (notification is not null)
                                    {
                                        // The wrapper pairs the incoming revision with the stored
                                        // operations, so the list entry carries both.
                                        IBooking tmpBooking = new WrappedBookingDTO(booking as BookingDTO, operations);

                                        // The update delegate also writes through the indexer.
                                        // Either way the key ends up mapped to the wrapped
                                        // booking.
                                        _reservations.AddOrUpdate(booking.BookingId, tmpBooking, (k, v) => _reservations[k] = tmpBooking);
                                        ReservationDataChanged?.Invoke(this, EventArgs.Empty);

                                        // The attached callback opens or activates the channel
                                        // manager page when the user opens the notification.
                                        _container.Resolve<IEventAggregator>().GetEvent<NewNotificationEvent>().Publish(new NewNotificationEventArgs()
                                        {
                                            Notification = notification,
                                            OnNotificationOpenedAction = GetDefaultnotificationCallBack()
                                        });
                                    }
                                    else
                                    {
                                        // No notification from the revision: the entry is dropped
                                        // and listeners are told.
                                        RemoveBooking(booking);
                                        ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                                    }
                                    continue;
                                }

                                // Already listed but with a different message uid (RevisionId)
                                // means HotelRunner sent a new revision. A live revision replaces
                                // the entry; a deleted one gets a cancellation notice and is
                                // dropped.
                                if (_reservations.ContainsKey(booking.BookingId) && _reservations[booking.BookingId].RevisionId != booking.RevisionId)
                                {
                                    if (status != OperationStateType.Deleted)
                                    {
                                        _reservations[booking.BookingId] = booking;
                                        ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                                    }
                                    else
                                    {
                                        // The cancellation notice goes out before RemoveBooking,
                                        // which then publishes its own removal keyed by the same
                                        // revision number.
                                        PublishCancelledReservationRequests(booking as BookingDTO);
                                        RemoveBooking(booking);
                                    }
                                    continue;
                                }

                                // Unlisted reservation. Any non-null result from the
                                // external-source lookup means it was already turned into
                                // operations, so it is not listed again.
                                if (!_reservations.ContainsKey(booking.BookingId))
                                {

                                    var exOperations = await _container.Resolve<IOperationsDatabaseService>().GetOperationsFromExternalSourceRevision(booking.BookingId);
                                    if (!ReferenceEquals(pollReservations, _reservations))
                                        return;
                                    if (exOperations is not null)
                                        continue;

                                    if (status != OperationStateType.Deleted)
                                    {
                                        // A new, non-deleted reservation is listed, listeners are
                                        // told, and a new-reservation notification is shown.
                                        _reservations.TryAdd(booking.BookingId, booking);
                                        ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                                        PublishNewReservationRequests(booking);
                                    }
                                    else
                                    {
                                        // A deleted reservation that was never listed still gets a
                                        // removal notification, keyed by its revision number, to
                                        // clear any earlier notice.
                                        RemoveBooking(booking);
                                    }
                                }
                            }

                            // Paging stops after the last page reported by the response. With
                            // Pages = 3, reading page 3 makes currentPage 4 and the loop ends.
                            currentPage++;
                            hasMorePages = currentPage <= reservationsResponse.Pages;
                            continue;
                        }
                        hasMorePages = false;
                    }
                    catch (JsonSerializationException)
                    {
                        // Deserialization errors end paging for this property only. Other
                        // properties are still polled.
                        hasMorePages = false;
                        continue;
                    }
                    catch (JsonReaderException)
                    {
                        // Malformed JSON text is handled the same way: this property's paging
                        // stops.
                        hasMorePages = false;
                        continue;
                    }
                    catch (Exception)
                    {
                        // Any other failure, including one from a database call inside the
                        // reservation loop, ends this property's paging. Later pages wait for the
                        // next poll.
                        hasMorePages = false;
                        continue;
                    }
                }
            }

            // Only bookings with exactly one booking item are passed on. A sent record matches a
            // booking when its HRLastModifiedDate equals the booking's LastModifiedDate.
            await _container.Resolve<IMobileNotificationService>().SendMobileNotifications(
                Bookings.Where(x => x.BookingItems.Count() == 1),
                (res, notificationSent) => notificationSent.HRLastModifiedDate == res.LastModifiedDate);
        }

        /// <summary>
        /// Builds a notification from a cancelled revision and sends it on the removal event rather
        /// than the new-notification event. MessageId is the revision number, the same key the
        /// removal methods use, so it matches the earlier new-reservation notice.
        /// </summary>
        private void PublishCancelledReservationRequests(BookingDTO revision)
        {
            var notification = _container.Resolve<INotification>();
            notification.Title = revision.BookingPlatformName;
            notification.ReservationType = (int)revision.Type;
            notification.Description = revision.Client.Name;
            // Check-in and check-out are shown as dd/MM/yyyy joined by " - ".
            notification.AdditionalInfo = revision.CheckinDate.ToString("dd/MM/yyyy") + " - " + revision.CheckoutDate.ToString("dd/MM/yyyy");
            notification.Sender = revision.BookingPlatformName;
            notification.ForDate = DateTime.Now;
            notification.FromDate = DateTime.Now;
            notification.MessageId = revision.RevisionNumber;

            _container.Resolve<IEventAggregator>().GetEvent<RemoveNotificationEvent>().Publish(new NewNotificationEventArgs()
            {
                Notification = notification,
                OnNotificationOpenedAction = GetDefaultnotificationCallBack()
            });
        }

        /// <summary>
        /// Removes by BookingId and always publishes a removal notification keyed by
        /// RevisionNumber, even when the key was not in the list. It does not raise
        /// ReservationDataChanged, so callers raise it when needed.
        /// </summary>
        public void RemoveBooking(IBooking booking)
        {
            var notification = _container.Resolve<INotification>();
            notification.MessageId = booking.RevisionNumber;

            _reservations.TryRemove(booking.BookingId, out _);
            _container.Resolve<IEventAggregator>().GetEvent<RemoveNotificationEvent>().Publish(new NewNotificationEventArgs() { OnNotificationOpenedAction = null, Notification = notification });
        }

        /// <summary>
        /// Unlike RemoveBooking, it publishes the removal and raises ReservationDataChanged only
        /// when the reservation id is actually in the list.
        /// </summary>
        private void RemoveAllReadyRecievedReservations(IReservationDTO reservationDTO)
        {
            var notification = _container.Resolve<INotification>();
            notification.MessageId = reservationDTO.HrNumber;

            if (_reservations.TryGetValue(reservationDTO.ReservationId, out IBooking relatedReservation))
            {
                _reservations.TryRemove(reservationDTO.ReservationId, out _);
                _container.Resolve<IEventAggregator>().GetEvent<RemoveNotificationEvent>().Publish(new NewNotificationEventArgs() { OnNotificationOpenedAction = null, Notification = notification });
                ReservationDataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Re-publishes each operation and its item as an OperationSavedEvent, which refreshes the
        /// occupancy plan. Null or empty input publishes nothing.
        /// </summary>
        private void UpdateOcupacyPlan(IEnumerable<IOperation> operations)
        {
            if (operations is not null && operations.Any())
            {
                var publisher = _container.Resolve<IEventAggregator>().GetEvent<OperationSavedEvent>();

                foreach (var operation in operations)
                {
                    publisher.Publish(new Tuple<IOperation, IOperationItem>(operation, operation.OperationItem));
                }
            }
        }

        /// <summary>
        /// Imports a pending booking as a local reservation and returns a success flag with a
        /// status text. Mapping failures and exceptions also drop the booking from the list. A
        /// missing free room, a pricelist attribute clash or a failed save keep it listed, so the
        /// user can retry.
        /// </summary>
        public async Task<Tuple<bool, string>> SaveOnlineReservation(IBooking booking)
        {
            var _locationService = _container.Resolve<ILocationsDatabaseService>();
            var location = _locationService.GetLocationById(booking.LocationMainId);

            try
            {
                // Uses the first room with a non-zero quantity, so rooms marked canceled (quantity
                // 0) are skipped. With no such room this value is null, and the next line throws
                // into the catch below.
                var bookingItem = booking.BookingItems.FirstOrDefault(p => p.Quantity != 0);
                IRoomExtendedTypeDatabaseService roomTypeDatabaseService = _container.Resolve<IRoomExtendedTypeDatabaseService>();
                // An unmapped room code was stored as identifier 0, which leads to the
                // mapping-error branch when no room type is found.
                var roomExtendedType = roomTypeDatabaseService.GetContextRoomTypeByIndentifier(bookingItem.RoomExtendedTypeIdentifier ?? 0);

                // An operation already created from this external booking means this call edits it
                // rather than creating a new one.
                var operation = (await _container.Resolve<IOperationsDatabaseService>().GetEditedFromExternalSource(booking)).FirstOrDefault();
                IInitializeOperationOptionsExtended options = null;

                // No local room type: listeners are told, the booking is dropped, and a mapping
                // error is returned.
                if (roomExtendedType is null)
                {
                    ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                    RemoveBooking(booking);
                    return new Tuple<bool, string>(false, "strHotelRunnerMappingError");
                }

                // When editing, the existing operation is passed to the availability check along
                // with the booking.
                var roomToAccomodate = operation == null ? await SetRoom(roomExtendedType, booking) : await SetRoom(roomExtendedType, booking, operation);

                // No free room is returned as a failure, but the booking stays listed.
                if (roomToAccomodate == null)
                {
                    return new Tuple<bool, string>(false, "strRoomsNotAvailableReorderOperationsInScheduler");
                }

                if (operation == null)
                {
                    options = await GenerateOption(booking, bookingItem, roomToAccomodate.Location);
                }
                else if (operation != null)
                {
                    // For an edit, the total is recomputed as the converted room amount minus
                    // confirmed accommodation payments on the existing operation. With 500 due and
                    // 200 paid, TotalAmount becomes 300. GenerateOption must run first, because it
                    // sets AmountInContextCurrency.
                    options = await GenerateOption(booking, bookingItem, roomToAccomodate.Location);
                    var accomodationPaymentsSum = operation.Accounts.SelectMany(a => a.AccountDetails.Where(ad => ad.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.Accommodation)).SelectMany(ad => ad.Payments.Where(p => p.StatusId == (int)BookingStatus.Confirmed)).Sum(pay => pay.Amount);
                    options.TotalAmount = bookingItem.AmountInContextCurrency - accomodationPaymentsSum;
                }

                // A missing pricelist, a missing titular or a service without a ServiceAndItemId
                // counts as a mapping error and drops the booking.
                if (options.Pricelist is null
                    || options.Titular is null
                    || options.Services.Any(s => !s.ServiceAndItemId.HasValue))
                {
                    ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                    RemoveBooking(booking);
                    return new Tuple<bool, string>(false, "strHotelRunnerMappingError");
                }

                // Headers are grouped per discount. A discount with two headers carrying the same
                // attribute id returns this error, and the booking stays listed.
                if (options.Pricelist is not null && options.Pricelist.PricelistDiscounts.SelectMany(pd => pd.PricelistDiscountHeaders.Where(pdh => pdh.Attribute is not null).GroupBy(pdh => pdh.Attribute.AttributeId)).Any(g => g.Count() > 1))
                {
                    return new Tuple<bool, string>(false, "strSameAttribetePricelistError");
                }
                var reservationService = _container.Resolve<IOperationsServices>();
                // Maps the options, chosen room and booking to the reservation DTO that
                // MakeReservation accepts.
                var onlineReservation = await _container.Resolve<IOnlineReservationMapService>().MapBookingToMobileReservationDto(options, roomToAccomodate, booking);

                bool result = await reservationService.MakeReservation(onlineReservation);
                // A failed save keeps the booking listed.
                if (!result)
                {
                    return new Tuple<bool, string>(false, "InternalServerError");
                }

                // Success: listeners are told and the booking leaves the pending list.
                ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                RemoveBooking(booking);
                return new Tuple<bool, string>(true, "OK");
            }
            catch (Exception ex)
            {
                // Any exception in the import is reported as a mapping error and drops the
                // booking.
                ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                RemoveBooking(booking);
                return new Tuple<bool, string>(false, "strHotelRunnerMappingError");
            }
        }

        /// <summary>
        /// Maps one HotelRunner reservation into a container-resolved booking tied to the given
        /// property group. A null reservation yields an unfilled booking. Room codes, rate plans
        /// and meal plans are resolved per HotelRunner property id through the mapping services.
        /// </summary>
        public IBooking ConvertReservationToBooking(IReservationDTO reservation, KeyValuePair<string, List<ILocation>> pair)
        {

            var booking = _container.Resolve<IBooking>();
            if (reservation is null)
            {
                return booking;
            }
            booking.Locations = pair.Value;
            // The main location is the group's first location, or 0 for an empty group.
            booking.LocationMainId = pair.Value.FirstOrDefault()?.MainObjectId ?? 0;
            booking.Type = OnlineReservationType.HotelRunner;
            booking.BookingId = reservation.ReservationId;
            booking.RevisionNumber = reservation.HrNumber;
            booking.CheckinDate = reservation.CheckinDate;
            booking.CheckoutDate = reservation.CheckoutDate;
            booking.Currency = reservation.Currency;
            booking.TotalAmount = reservation.Total;
            booking.Status = reservation.State;
            // Both note fields take the first comment of the first room, or null when there is
            // none.
            booking.AdminNotes = reservation.Rooms?.FirstOrDefault()?.Comments?.FirstOrDefault()?.Body;
            booking.AdditionalNotes = reservation.Rooms?.FirstOrDefault()?.Comments?.FirstOrDefault()?.Body;
            // A reservation without a completion time gets the current time as its creation time.
            booking.CreatedDateTime = reservation.CompletedAt ?? DateTime.Now;
            booking.LastModifiedDate = reservation.UpdatedAt;
            // The message uid becomes RevisionId, the value the poll compares to detect a new
            // revision.
            booking.RevisionId = reservation.MessageUid;
            booking.BookingPlatformName = OnlineReservationType.HotelRunner.ToString();

            var client = _container.Resolve<IClient>();
            booking.Client = client;
            client.Name = reservation.Guest;
            client.Email = reservation.Address.Email;
            client.Phone = reservation.Address.Phone;
            client.Nationality = reservation.Country;
            client.Currency = reservation.Currency;

            var bookingItems = new List<IBookingItem>();
            foreach (var room in reservation.Rooms)
            {
                var bookingItem = _container.Resolve<IBookingItem>();
                // When a room lists the same date twice, the first price is kept: entries of 100
                // then 120 for one date give 100.
                bookingItem.DailyPrices = new Dictionary<DateTime, decimal>();
                foreach (var item in room.DailyPrices)
                {
                    if (!bookingItem.DailyPrices.ContainsKey(item.Date))
                    {
                        bookingItem.DailyPrices[item.Date] = item.Price;
                    }
                }
                // The item is added before its fields are set; the list holds the same instance,
                // so the later assignments still show.
                bookingItems.Add(bookingItem);
                bookingItem.BookingItemId = room.Id;
                bookingItem.IsPerRoom = true;
                bookingItem.CheckinDate = room.CheckinDate;
                bookingItem.CheckoutDate = room.CheckoutDate;
                bookingItem.Amount = room.Price;
                bookingItem.Currency = reservation.Currency;
                // A room with state "canceled" gets quantity 0, which SaveOnlineReservation uses
                // to skip it.
                bookingItem.Quantity = room.State == "canceled" ? 0 : 1;
                // An unmapped room code gives identifier 0.
                var roomByCode = _container.Resolve<IRoomTypeMappingDatabaseService>().GetRoomByCode(room.Code, pair.Key);
                int localRoomId = roomByCode?.LocalRoomId ?? 0;

                bookingItem.RoomExtendedTypeIdentifier = localRoomId;


                // The local rate plan id found for the room's rate code becomes the item's
                // pricelist id.
                int sameMealPlanAndRatePlan = _container.Resolve<IRoomTypeMappingDatabaseService>()
                    .GetLocalRatePlanIdByRatePlanCode(room.RateCode, pair.Key);
                // The meal plan is matched by its lower-cased presentation name. No match leaves
                // PackageMainId null.
                var package = _container.Resolve<IMealPlanMappingDatabaseService>().GetMealPlanByName(room.MealPlanPresentation.ToLower(), pair.Key);

                bookingItem.PricelistMainId = sameMealPlanAndRatePlan;
                bookingItem.PackageMainId = package?.LocalId;
                bookingItem.Adults = room.TotalAdult;
                // Children are total guests minus adults, so 3 guests with 2 adults give 1 child.
                bookingItem.Children = room.TotalGuest - room.TotalAdult;
                bookingItem.AmountInContextCurrency = room.Price;

                var services = new List<IService>();
                // Only extras flagged IsExtra become services. A non-numeric code parses to 0.
                foreach (var extras in room.Extras.Where(e => e.IsExtra))
                {
                    var service = _container.Resolve<IService>();
                    int.TryParse(extras.Code, out int result);
                    service.Price = extras.Price;
                    service.Quantity = extras.Quantity;
                    // Extras included in the price count as final, so GenerateOption does not
                    // convert them.
                    service.PriceCulculated = extras.IncludedInPrice;
                    service.ServiceAndItemId = result;
                    service.IsInclusive = extras.IncludedInPrice;

                    services.Add(service);
                }
                bookingItem.Services = services;

                var guests = new List<IGuest>();
                // One adult instance is added TotalAdult times, so every adult entry refers to the
                // same object.
                var adult = _container.Resolve<IGuest>();
                adult.Name = reservation.Guest;
                adult.IsAdult = true;

                for (int i = 0; i < room.TotalAdult; i++)
                {
                    guests.Add(adult);
                }

                // One child guest is created per listed child age, named after the booking guest.
                for (int i = 0; i < room.ChildAges.Count; i++)
                {
                    var child = _container.Resolve<IGuest>();
                    child.Name = reservation.Guest;
                    child.IsAdult = false;
                    child.Age = room.ChildAges.ElementAt(i);
                    guests.Add(child);
                }

                bookingItem.Guests = guests;
                bookingItem.BedPreferences = new List<IBedPreference>();
            }

            booking.BookingItems = bookingItems;


            var paymentPlans = new List<IPaymentPlan>();
            // Only completed payments become payment plans. A missing paid time uses the
            // reservation's check-in as the due date.
            foreach (var payment in reservation.Payments.Where(p => p.State == "completed"))
            {
                var result = _container.Resolve<IPaymentPlan>();
                result.PaymentId = payment.Id;
                result.Amount = payment.Amount;
                result.Currency = payment.Currency;
                result.DueDate = payment.PaidAt ?? reservation.CheckinDate;
                result.PaidDate = payment.PaidAt;

                paymentPlans.Add(result);
            }
            booking.PaymentPlans = paymentPlans;

            return booking;
        }

        /// <summary>
        /// Builds and publishes the new-reservation notification. It carries the same fields as the
        /// cancellation notice, but the dates are joined by three spaces and it goes on the
        /// new-notification event.
        /// </summary>
        private void PublishNewReservationRequests(IBooking revision)
        {
            var notification = _container.Resolve<INotification>();
            notification.Title = revision.BookingPlatformName;
            notification.ReservationType = (int)revision.Type;
            notification.Description = revision.Client.Name;
            notification.AdditionalInfo = revision.CheckinDate.ToString("dd/MM/yyyy") + "   " + revision.CheckoutDate.ToString("dd/MM/yyyy");
            notification.Sender = revision.BookingPlatformName;
            notification.ForDate = DateTime.Now;
            notification.FromDate = DateTime.Now;
            notification.MessageId = revision.RevisionNumber;

            _container.Resolve<IEventAggregator>().GetEvent<NewNotificationEvent>().Publish(new NewNotificationEventArgs()
            {
                Notification = notification,
                OnNotificationOpenedAction = GetDefaultnotificationCallBack()
            });
        }

        /// <summary>
        /// Each call returns a new delegate. When it runs, it activates the channel manager page if
        /// one with the translated name is open; otherwise it creates and registers one.
        /// </summary>
        public Action GetDefaultnotificationCallBack() => new Action(() =>
        {
            var pageManagerService = _container.Resolve<IPageManagerService>();

            if (pageManagerService.Pages
           .Any(p => p.DisplayName == Translator.GetString("mnuChannelManagerConnection")))
            {
                pageManagerService.ActivatePage(Translator.GetString("mnuChannelManagerConnection"));
                return;
            }

            // The view-model comes from the container, while the view is created directly and the
            // two are linked both ways before the page is added.
            var viewModel = _container.Resolve<QuendooChannelManagerViewModel>();
            var view = new QuendooChannelManagerView();
            viewModel.DisplayName = Translator.GetString("mnuChannelManagerConnection");
            view.DataContext = viewModel;
            viewModel.View = view;

            _container.Resolve<IPageManagerService>().Add(viewModel);
        });

        /// <summary>
        /// Drops listed bookings of HotelRunner-active locations whose external-source operations
        /// already exist, such as ones imported elsewhere since the last poll.
        /// </summary>
        public async Task UpdateHotelRunnerReservations()
        {
            var locations = await _container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();
            foreach (var location in locations.Where(p => p.IsHRActive))
            {
                foreach (var reservation in Bookings.Where(p => p.LocationMainId == location.MainObjectId))
                {
                    var exOperations = await _container.Resolve<IOperationsDatabaseService>().GetOperationsFromExternalSourceRevision(reservation.BookingId);
                    if (exOperations is not null)
                    {
                        RemoveBooking(reservation);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first room in the given order that is free over the item's check-in to
        /// check-out, or null if none is. Both dates must have values, or Value throws.
        /// </summary>
        public async Task<IRoom> SetRoom(IBookingItem bookingItem, IBooking booking, IEnumerable<IRoom> rooms, IOperation operation = null)
        {
            IRoom contextRoom = null;
            foreach (var room in rooms)
            {
                if (await _container.Resolve<IRoomsService>().IsRoomAvailableAsync(operation, room, bookingItem.CheckinDate.Value, bookingItem.CheckoutDate.Value) == RoomAvailabilityType.Available)
                {
                    contextRoom = room;
                    break;
                }
            }

            return contextRoom;
        }

        /// <summary>
        /// Collects rooms of the type from each booking location, or from the main location when
        /// Locations is null. It then returns the first free room not already in usedRooms
        /// (compared by MainObjectId). The order of the locations and rooms decides which room
        /// wins.
        /// </summary>
        public async Task<IRoom> SetRoom(IRoomExtendedType roomExtendedType, IBooking booking, IOperation operation = null, IList<IRoom> usedRooms = null)
        {
            IRoom contextRoom = null;

            if (roomExtendedType is null)
            {
                return contextRoom;
            }

            var rooms = new List<IRoom>();

            if (booking.Locations is null)
            {
                var propertyLocation = _container.Resolve<ILocationsDatabaseService>().GetLocationById(booking.LocationMainId);
                rooms.AddRange(await _container.Resolve<IRoomsDatabaseService>().GetAllRoomsByTypeAndLocation(roomExtendedType, propertyLocation));
            }
            else
            {
                foreach (var location in booking.Locations)
                {
                    // A null entry in Locations falls back to the booking's main location.
                    var propertyLocation = _container.Resolve<ILocationsDatabaseService>().GetLocationById(location is not null ? location.MainObjectId : booking.LocationMainId);
                    rooms.AddRange(await _container.Resolve<IRoomsDatabaseService>().GetAllRoomsByTypeAndLocation(roomExtendedType, propertyLocation));
                }

            }


            foreach (var room in rooms)
            {
                if (await _container.Resolve<IRoomsService>().IsRoomAvailableAsync(operation, room, booking.CheckinDate, booking.CheckoutDate) == RoomAvailabilityType.Available)
                {
                    if (usedRooms is null || !usedRooms.Any(r => r.MainObjectId == room.MainObjectId))
                    {

                        contextRoom = room;
                        break;
                    }
                }
            }

            return contextRoom;
        }

        /// <summary>
        /// Builds the operation options for one booking item. It maps the HotelRunner rate plan to
        /// the local online pricelist of the target location and converts amounts from the booking
        /// currency into the default currency.
        /// </summary>
        public async Task<IInitializeOperationOptionsExtended> GenerateOption(IBooking booking, IBookingItem bookingItem, ILocation location)
        {
            var quendooService = _container.Resolve<IQuendooHelperService>();

            var pricelists = _container.Resolve<IPricelistDatabaseService>().GetAllPricelists();

            var onlinePricelist = await _container.Resolve<IPricelistDatabaseService>().GetContextPricelistByMainId(bookingItem.PricelistMainId.GetValueOrDefault());

            // The local pricelist must be online, share the mapped pricelist's OnlineIdentifier
            // and belong to the room's location. Without a match the id falls back to 0, and the
            // null-pricelist check in SaveOnlineReservation then catches it.
            int pricelistMainObjectId = pricelists?.FirstOrDefault(p => p.IsOnline && p.OnlineIdentifier == onlinePricelist?.OnlineIdentifier && p.Location.MainObjectId == location.MainObjectId)?.MainObjectId ?? 0;

            var options = _container.Resolve<IInitializeOperationOptionsExtended>();
            options.Type = OnlineReservationType.HotelRunner;
            options.ExternalReservationNumber = booking.RevisionNumber;
            options.FromDate = bookingItem.CheckinDate.Value;
            options.ToDate = bookingItem.CheckoutDate.Value;
            options.OperationType = OperationStateType.ConfirmedReservation;
            options.Titular = await quendooService.SetTitular(booking.Client);
            // Joins the platform name and notes, then strips trailing commas, spaces, semicolons
            // and newlines. With no notes, "HotelRunner, " becomes "HotelRunner".
            options.AdditionalInfo = (booking.BookingPlatformName + ", " + booking.AdditionalNotes).TrimEnd(',', ' ', ';', '\n');
            options.Pricelist = await _container.Resolve<IPricelistDatabaseService>().GetPricelistByMainId(pricelistMainObjectId);
            options.Package = await _container.Resolve<IPackagesDatabaseService>().GetPackageByMainId(bookingItem.PackageMainId.GetValueOrDefault());
            // Counts guest entries, including each repeated adult entry.
            options.CustomersCount = bookingItem.Guests.Count();
            options.Customers = await quendooService.SetCustomers(bookingItem);
            options.Advances = await _container.Resolve<IPaymentPlansCalculatorService>().GetExtendedPaymentPlansSeparatedByBookingVatGroupAmounts(booking);
            // More than one booking item makes this a group reservation, canceled rooms included.
            options.IsGroupReservation = booking.BookingItems.Count() > 1;
            options.DailyPrices = bookingItem.DailyPrices;

            var defaulCurrency = _container.Resolve<ICurrencyDatabaseService>().GetDefaultCurrency();

            ICurrency currency = null;

            // check if the prices is saved in other currency than the default
            if (!defaulCurrency.Name.ToLower().Equals(bookingItem.Currency.ToLower()))
            {
                currency = _container.Resolve<ICurrencyDatabaseService>().GetCurrencyByName(bookingItem.Currency);
                options.TotalAmount = bookingItem.Amount * currency.Rate;
                // Needs this when editing an online operation.
                bookingItem.AmountInContextCurrency = bookingItem.Amount * currency.Rate;

                // Convert the service prices if they arent final.
                foreach (var service in bookingItem.Services)
                {
                    // Each service is converted once and then flagged as final, so a second
                    // GenerateOption call on the same item does not convert it again.
                    if (!service.PriceCulculated)
                    {
                        service.Price = service.Price * currency.Rate;
                        service.PriceCulculated = true;
                    }
                }
            }
            else
            {
                // In the default currency the amount is used as it is.
                bookingItem.AmountInContextCurrency = bookingItem.Amount;
                options.TotalAmount = bookingItem.Amount;
            }

            // Booking, item and revision ids plus the modification date are copied so the saved
            // operation can be matched to this revision on later polls.
            options.Services = bookingItem.Services;
            options.BookingId = booking.BookingId;
            options.BookingItemId = bookingItem.BookingItemId;
            options.RevisionId = booking.RevisionId;
            options.LastModifiedDate = booking.LastModifiedDate;

            return options;
        }

        /// <summary>
        /// Switching company stops polling, drops every pending booking of the previous company and,
        /// while the feed is switched on, starts again, so the first poll after the switch fills the
        /// list only from the new company's properties.
        /// </summary>
        private void OnActiveCompanyChangedEventHandler(object obj)
        {
            // Stops the timer before the dictionary is swapped, so no new tick starts polling for
            // the old company.
            Stop();
            // The new instance makes any poll still running return at its next reference check.
            _reservations = new ConcurrentDictionary<int, IBooking>();
            // A missing or unparseable setting parses to false, and polling then stays stopped.
            bool.TryParse(_container.Resolve<Telbebex.Framework.Core.Interfaces.Services.IConfigurationServiceBase>().GetLocalConfiguration(Telbebex.Hotel.Desktop.Core.Common.Constants.ConfigurationKey.HRConfigurationIsActive)?.ToString(), out bool isActive);
            if (isActive)
            {
                Start();
            }
        }

        /// <summary>
        /// The first call starts the timer. A call while already started runs one extra poll right
        /// away and does not await it. That poll neither checks nor sets the timer's busy flag.
        /// </summary>
        public void Start()
        {
            lock (_lockable)
            {
                if (isStartedAlready)
                {
                    var tsk = GetReservationsAsync();
                    tsk.ConfigureAwait(false);

                    return;
                }

                isStartedAlready = true;
            }

            // The first tick fires at once, then every 120 seconds.
            var startTimeSpan = TimeSpan.Zero;
            var periodTimeSpan = TimeSpan.FromSeconds(120);

            Timer = new Timer(async e =>
            {
                // A tick that finds a poll still running does nothing.
                if (isCurrentlyReviseOperations)
                {
                    return;
                }
                isCurrentlyReviseOperations = true;

                // ContinueWith clears the busy flag whether the poll completed or faulted.
                await GetReservationsAsync().ContinueWith(p => isCurrentlyReviseOperations = false);
            }, null, startTimeSpan, periodTimeSpan);
        }

        /// <summary>
        /// Clears the started flag and disposes the timer. A tick already running continues to its
        /// end or to its next reference check.
        /// </summary>
        public void Stop()
        {
            isStartedAlready = false;

            Timer?.Dispose();
        }
    }
}
