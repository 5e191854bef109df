/*
 * Polls a remote booking feed for reservation revisions and keeps bookings awaiting desk action in
 * an in-memory dictionary keyed by booking id. It also turns accepted bookings into local
 * reservations. Start arms a timer that runs RequestReservations at once and then every 120
 * seconds. Each poll fetches revisions per API key, revises or queues bookings, and then sweeps
 * pending bookings that the feed no longer lists. SaveOnlineReservation maps a pending booking to
 * a reservation, and ConfirmBooking both drops a booking from the dictionary and posts a
 * confirmation back to the feed. A company switch stops the timer and swaps in a fresh dictionary,
 * which in-flight polls detect and abandon; polling restarts only if the configuration flag is
 * set.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DB;
using Telbebex.Hotel.Core.Helpers;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers;
using Telbebex.Framework.Core.ViewModels;
using Telbebex.Framework.Core.Events;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.View;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels;
using Unity;
using Newtonsoft.Json;
using Telbebex.Prism.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Telbebex.Core.Events;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Threading;
using System.Text.RegularExpressions;
using System.Net.Http.Headers;
using Telbebex.Core.Cryptography;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services
{
    /// <summary>
    /// Acts both as the poller and as the handler the desk calls to accept, confirm or inspect a
    /// pending booking; every path reads or writes the same reservations dictionary.
    /// </summary>
    public class QuendooReservationsService : QuendooBaseService, IQuendooReservationService, IOnlineReservationsService
    {
        #region Private Fields

        /// <summary>
        /// Pending bookings keyed by BookingId. The reference itself is replaced on a company
        /// switch, and polls compare it with the reference they captured to notice that switch.
        /// </summary>
        private ConcurrentDictionary<int, IBooking> reservations;
        /// <summary>
        /// Guards only the check-and-set of isStartedAlready in Start.
        /// </summary>
        readonly object _lockable;
        /// <summary>
        /// Set by the first Start and cleared by Stop; while it is set, further Start calls trigger
        /// a single immediate poll instead of creating a second timer.
        /// </summary>
        bool isStartedAlready;
        /// <summary>
        /// Set while a timer-driven poll runs, so a tick that fires during a slow poll is skipped
        /// rather than overlapping it.
        /// </summary>
        bool isCurrentlyReviseOperations;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Only subscribes to company changes; polling does not begin until Start is called, either
        /// directly or by the company-change handler.
        /// </summary>
        public QuendooReservationsService(IUnityContainer container)
            : base(container)
        {
            this._lockable = new object();
            this.isStartedAlready = false;
            this.reservations = new ConcurrentDictionary<int, IBooking>();
            container.Resolve<IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Subscribe(this.OnActiveCompanyChangedEventHandler);
        }

        #endregion Public Constructors

        #region Events 

        /// <summary>
        /// Raised after the pending set, or a pending booking's revision, changes during a poll,
        /// with this service as sender.
        /// </summary>
        public event EventHandler ReservationDataChanged;
        /// <summary>
        /// Raised by SaveOnlineReservation with the booking itself as sender, on success and on the
        /// mapping-failure and exception paths, just before the booking is confirmed.
        /// </summary>
        public event EventHandler ReservationConfirmationChanged;

        #endregion Events

        #region Public Properties

        /// <summary>
        /// Created by Start and disposed by Stop.
        /// </summary>
        public Timer Timer { get; set; }

        public Action OnConfirmReservation { get; set; }

        public IEnumerable<IBooking> Bookings
        {
            get
            {
                // Reads whichever dictionary is current when called, so after a company switch it
                // returns the new company's bookings.
                return this.reservations.Values;
            }
        }

        #endregion Public Properties

        #region Private Members

        /// <summary>
        /// Runs one full poll: it fetches per API key, acts on each confirmed or deleted revision,
        /// sweeps vanished bookings, then hands single-item bookings to mobile notifications.
        /// Awaits that precede writes to shared state are followed by a check that the dictionary
        /// was not swapped, so a poll started under one company stops before writing into the next
        /// company's set.
        /// </summary>
        private async Task RequestReservations()
        {
            HttpClient client = null;


            try
            {
                if (client == null)
                {
                    client = new HttpClient();
                }

                // Ids the feed still knows about in this poll; any pending booking whose id is not
                // listed here is swept at the end.
                List<int> bookingIds = new List<int>();
                // The pending list this poll fills; a company switch replaces it and ends the poll.
                var pollReservations = this.reservations;

                // Locations come from the current user's active set; the same list later filters
                // revisions by location.
                var locations = await container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();

                // Groups active locations by API key so that one request is made per key, not per
                // location; locations without a key are never polled.
                var locationGroup = locations.Where(l => l.IsActive && l.ApiKey != null).GroupBy(location => location.ApiKey).ToDictionary(group => group.Key, group => group.ToList());

                foreach (var groupKey in locationGroup)
                {
                    string url = this.GenerateRequestURL(BookingsGetEndPointComponenet, groupKey.Key);

                    // Kept bookings for this key's locations stay out of the sweep unless this key's
                    // revisions are read successfully.
                    var keptForKey = this.reservations.Values.Where(b => b != null && groupKey.Value.Any(l => l.MainObjectId == b.LocationMainId)).Select(b => b.BookingId).ToList();
                    // Marks where this key's kept ids start so they can be swapped out later.
                    // Example: with kept ids 5 and 7 added at index 0, a response listing bookings
                    // 7 and 9 removes the range at index 0 of length 2 and appends 7 and 9, so
                    // booking 5 falls to the sweep while 7 survives.
                    var keptStart = bookingIds.Count;
                    bookingIds.AddRange(keptForKey);

                    HttpResponseMessage response = null;

                    try
                    {
                        // A transport exception skips this key, which leaves its kept ids
                        // protected from the sweep.
                        response = await client.GetAsync(url);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // A non-200 status skips the key in the same way.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        continue;
                    }

                    DataDTO data = null;

                    var str = await response.Content.ReadAsStringAsync();

                    try
                    {
                        // An empty body leaves data null, which the Revisions check below treats
                        // like a failed read, so the key's ids are kept.
                        if (!string.IsNullOrEmpty(str))
                        {
                            data = JsonConvert.DeserializeObject<DataDTO>(str);
                        }
                    }
                    catch (JsonSerializationException)
                    {
                        // Malformed JSON skips the key without touching the sweep list.
                        continue;
                    }
                    catch (JsonReaderException)
                    {
                        continue;
                    }

                    // Uses all of the user's active locations, not just this key's group, so a
                    // revision is acted on if its location belongs to any of them.
                    var locationMainObjectIds = locations.Select(l => l.MainObjectId);

                    if (data?.Revisions != null)
                    {
                        // Reached only when the feed returned a revision list. The provisional
                        // kept ids are replaced by every revision id in the response, including
                        // ids of revisions whose location is filtered out below.
                        bookingIds.RemoveRange(keptStart, keptForKey.Count);
                        bookingIds.AddRange(data?.Revisions?.Select(r => r.BookingId));
                        var pendings = data?.Revisions?.Where(r => locationMainObjectIds.Contains(r.LocationMainId));
                        foreach (var revision in pendings)
                        {
                            // Only revisions that convert to a confirmed reservation or a deletion
                            // are handled. Any other status is ignored for this poll, but its id
                            // still protects the booking from the sweep.
                            var status = this.container.Resolve<IStatusConverter>().GetRevisionStatus(revision.Status);
                            if (status != OperationStateType.ConfirmedReservation && status != OperationStateType.Deleted)
                            {
                                continue;
                            }

                            // Existing operations for this exact booking and revision decide the
                            // branch: with operations the revision applies to something already
                            // booked; without them it is new or a change to a pending request.
                            var revisionOperations = await this.container.Resolve<IOperationsDatabaseService>().GetOperationsForRevision(revision.BookingId, revision.RevisionId);
                            if (!ReferenceEquals(pollReservations, this.reservations))
                                return;

                            if (revisionOperations.Any())
                            {
                                // A non-null result keeps the booking pending for the desk,
                                // wrapped with its operations; a null result confirms the revision
                                // to the feed at once.
                                INotification not = await this.container.Resolve<IOperationsDatabaseService>().ReviseOperations(revisionOperations.ToList(), revision, status);
                                if (!ReferenceEquals(pollReservations, this.reservations))
                                    return;
                                if (not != null)
                                {
                                    // The wrapper carries the operations, so IsBookingEdited
                                    // reports this booking as edited. AddOrUpdate replaces any
                                    // earlier entry for the same booking id.
                                    IBooking booking = new WrappedBookingDTO(revision, revisionOperations);
                                    this.reservations.AddOrUpdate(revision.BookingId, booking, (int k, IBooking existingBooking) => booking);

                                    this.ReservationDataChanged?.Invoke(this, EventArgs.Empty);

                                    // The notification's open action brings up the channel manager
                                    // page built by GetDefaultnotificationCallBack.
                                    this.container.Resolve<IEventAggregator>().GetEvent<NewNotificationEvent>().Publish(new NewNotificationEventArgs()
                                    {
                                        Notification = not,
                                        OnNotificationOpenedAction = GetDefaultnotificationCallBack()
                                    });
                                }
                                else
                                {
                                    // ConfirmBooking also removes the booking from the dictionary,
                                    // so this change event reports a removal.
                                    await ConfirmBooking(revision);

                                    this.ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                                }
                            }
                            else
                            {
                                // No operations yet: if the booking is already pending, only a
                                // different revision id matters; the same revision seen again is
                                // left as it is.
                                if (this.reservations.ContainsKey(revision.BookingId))
                                {
                                    if (this.reservations[revision.BookingId].RevisionId != revision.RevisionId)
                                    {
                                        if (status != OperationStateType.Deleted)
                                        {
                                            // Replaces the pending entry with the newer revision
                                            // without publishing a new notification.
                                            this.reservations[revision.BookingId] = revision;
                                            this.ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                                        }
                                        else
                                        {
                                            // A deletion of a still-pending booking withdraws its
                                            // desk notification and is acknowledged by
                                            // ConfirmBooking, which also drops it from the
                                            // dictionary.
                                            this.PublishCancelledReservationRequests(revision);
                                            await ConfirmBooking(revision);
                                        }
                                    }
                                }
                                else if (await this.container.Resolve<IOperationsDatabaseService>().GetOperationsFromExternalSourceRevision(revision.BookingId) == null)
                                {
                                    if (!ReferenceEquals(pollReservations, this.reservations))
                                        return;
                                    // Reached only when the booking is not pending and no
                                    // operations for its booking id were found. A confirmed
                                    // booking is queued and announced, while a deletion of a
                                    // booking that was never queued is only acknowledged.
                                    if (status != OperationStateType.Deleted)
                                    {
                                        this.reservations.TryAdd(revision.BookingId, revision);
                                        this.ReservationDataChanged?.Invoke(this, EventArgs.Empty);
                                        this.PublishNewReservationRequests(revision);
                                    }
                                    else
                                    {
                                        await ConfirmBooking(revision);

                                    }
                                }
                            }
                        }
                    }
                }

                // Final swap check before the sweep, which would otherwise remove bookings from
                // the new company's dictionary.
                if (!ReferenceEquals(pollReservations, this.reservations))
                    return;
                var operationsService = container.Resolve<IOperationsDatabaseService>();
                List<IOperation> operations = new List<IOperation>();

                // Any kept booking whose id was missing from this poll's revisions is treated as
                // handled elsewhere: its operations are collected for a status change and the
                // booking is removed. If a property's request failed and was skipped, its kept ids
                // remain in the list.
                foreach (var idkv in this.reservations.Where(p => p.Value != null && !bookingIds.Contains(p.Value.BookingId)).ToList())
                {
                    // Operations for each vanished booking are gathered first, so all status
                    // changes are saved in one batch below.
                    var operationsForBooking = await operationsService.GetOperationsForEdit(idkv.Key);
                    operations.AddRange(operationsForBooking);
                    // RemoveBooking also withdraws the booking's desk notification.
                    this.RemoveBooking(idkv.Value);
                }

                if (operations.Any())
                {
                    // The status change, the save and the saved event run in that order; the event
                    // receives the result of the single save.
                    await operationsService.ChangeOperationStatusToOnlineReservation(operations.ToList());

                    var result = operationsService.SaveChanges(true);

                    await operationsService.SendOperationSavedEvent(operations, result);
                }

                // Only pending bookings with exactly one booking item go to mobile notifications;
                // the lambda treats a booking and an already-sent notification as matching when
                // their RevisionId values are equal.
                await container.Resolve<IMobileNotificationService>().SendMobileNotifications(Bookings.Where(x => x.BookingItems.Count() == 1), (res, notificationSent) => notificationSent.RevisionId == res.RevisionId);
            }
            finally
            {
                // The client is disposed whether the poll completes, returns early on a company
                // switch, or throws.
                if (client != null)
                {
                    client.Dispose();
                    client = null;
                }
            }
        }

        private void OnActiveCompanyChangedEventHandler(object obj)
        {
            // Stop disposes the timer and clears the started flag, so the later Start creates a
            // fresh timer instead of only triggering a poll.
            this.Stop();
            // Bookings from the previous company are dropped before polling restarts (only while
            // the feed is switched on), so the desk never shows another company's pending bookings.
            this.reservations = new ConcurrentDictionary<int, IBooking>();
            // A missing or unparsable configuration value parses to false, which leaves polling
            // stopped.
            bool.TryParse(this.container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(Telbebex.Hotel.Desktop.Core.Common.Constants.ConfigurationKey.IsActiveQuendooCommunication)?.ToString(), out bool isActive);
            if (isActive)
            {
                this.Start();
            }
        }

        /// <summary>
        /// Publishes a removal event that carries full booking details for a deleted revision; its
        /// MessageId matches the one used when the booking was first announced.
        /// </summary>
        private void PublishCancelledReservationRequests(BookingDTO revision)
        {
            INotification notification = this.container.Resolve<INotification>();

            notification.Title = revision.BookingPlatformName;
            notification.ReservationType = (int)revision.Type;
            notification.Description = revision.Client.Name;
            // Dates use day/month/year and are joined with a dash here, but with spaces in the
            // new-booking notification.
            notification.AdditionalInfo = revision.CheckinDate.ToString("dd/MM/yyyy") + " - " + revision.CheckoutDate.ToString("dd/MM/yyyy");
            notification.Sender = revision.BookingPlatformName;
            notification.ImageCode = revision.BsOtaCode;
            // ForDate and FromDate both take the local time of publishing, not the booking dates.
            notification.ForDate = DateTime.Now;
            notification.FromDate = DateTime.Now;
            notification.MessageId = revision.BookingId.ToString();

            this.container.Resolve<IEventAggregator>().GetEvent<RemoveNotificationEvent>().Publish(new NewNotificationEventArgs()
            {
                Notification = notification,
                OnNotificationOpenedAction = GetDefaultnotificationCallBack()
            });
        }

        /// <summary>
        /// Announces a newly queued booking to the desk; opening the notification shows the channel
        /// manager page.
        /// </summary>
        private void PublishNewReservationRequests(IBooking revision)
        {
            INotification notification = this.container.Resolve<INotification>();

            notification.Title = revision.BookingPlatformName;
            notification.ReservationType = (int)revision.Type;
            notification.Description = revision.Client.Name;
            notification.AdditionalInfo = revision.CheckinDate.ToString("dd/MM/yyyy") + "   " + revision.CheckoutDate.ToString("dd/MM/yyyy");
            notification.Sender = revision.BookingPlatformName;
            notification.ImageCode = revision.BsOtaCode;
            notification.ForDate = DateTime.Now;
            notification.FromDate = DateTime.Now;
            // MessageId is the booking id as text, which RemoveBooking and the cancellation notice
            // reuse to target this notification.
            notification.MessageId = revision.BookingId.ToString();

            this.container.Resolve<IEventAggregator>().GetEvent<NewNotificationEvent>().Publish(new NewNotificationEventArgs()
            {
                Notification = notification,
                OnNotificationOpenedAction = GetDefaultnotificationCallBack()
            });
        }

        #endregion Private Members

        #region Public Interface Members

        /// <summary>
        /// Turns a pending booking into a local reservation and reports the outcome as a success
        /// flag plus a string code. Mapping failures and exceptions confirm the booking to the feed
        /// and drop it. A pricelist conflict, no free room or a failed reservation call return
        /// early and leave it pending.
        /// </summary>
        public async Task<Tuple<bool, string>> SaveOnlineReservation(IBooking booking)
        {
            // The location may be null; it is used below only through a null-conditional read of
            // its API key.
            var location = this.container.Resolve<ILocationsDatabaseService>().GetLocationById(booking.LocationMainId);

            try
            {
                IQuendooHelperService quendooHelperService = this.container.Resolve<IQuendooHelperService>();
                // Picks the first item with a nonzero quantity. If none exists, the item is null
                // and the room-type lookup dereferences it, which lands in the catch.
                var bookingItem = booking.BookingItems.FirstOrDefault(p => p.Quantity != 0);
                var options = await quendooHelperService.GenerateOption(booking, bookingItem);
                // A missing room-type identifier is looked up as 0.
                var roomType = this.container.Resolve<IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(bookingItem.RoomExtendedTypeIdentifier ?? 0);
                // An operation already created from this booking switches the flow to re-placing
                // that operation's room.
                IOperation operation = (await this.container.Resolve<IOperationsDatabaseService>().GetEditedFromExternalSource(booking)).FirstOrDefault();
                IRoom room = null;

                // Any unmapped piece counts as a mapping error; the booking is still confirmed, so
                // it leaves the pending list.
                if (options.Pricelist == null
                    || options.Titular == null
                    || roomType == null
                    || options.Services.Any(s => s.ServiceAndItemId == null))
                {
                    this.ReservationConfirmationChanged?.Invoke(booking, EventArgs.Empty);

                    await ConfirmBooking(booking);
                    return new Tuple<bool, string>(false, "strQuendooMappingError");
                }



                if (options.Pricelist is not null)
                {
                    // Within each pricelist discount, headers are grouped by attribute id. Two
                    // headers that share one attribute in the same discount stop the save without
                    // confirming the booking.
                    if (options.Pricelist.PricelistDiscounts.SelectMany(pd => pd.PricelistDiscountHeaders.Where(pdh => pdh.Attribute is not null).GroupBy(pdh => pdh.Attribute.AttributeId)).Any(g => g.Count() > 1))
                    {
                        return new Tuple<bool, string>(false, "strSameAttribetePricelistError");
                    }
                }


                if (operation == null)
                {

                    // For a new reservation, the room's location comes from the API key of the
                    // booking's location.
                    room = await quendooHelperService.SetRoom(roomType, booking, GetLocationByRoomTypeId(location?.ApiKey, (int)roomType.Identifier), null, null);
                }
                else if (operation != null)
                {
                    // Sums the active payments booked against reserve-item account details of the
                    // existing operation.
                    var paymentsSum = operation.Accounts
                        .SelectMany(a => a.AccountDetails.Where(p => p.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.ReserveItem))
                        .SelectMany(ad => ad.Payments.Where(p => p.StatusId == (int)AuditStatus.Active)).Sum(pay => pay.Amount);

                    // Example: a booking item worth 300 in context currency with 100 already paid
                    // gives a total of 200.
                    options.TotalAmount = bookingItem.AmountInContextCurrency - paymentsSum;
                    // For an edit, the API key comes from the location of the room the operation
                    // already holds.
                    room = await quendooHelperService.SetRoom(roomType, booking, this.GetLocationByRoomTypeId((operation.OperationItem as IRoom).Location.ApiKey, (int)roomType.Identifier), operation);
                }

                if (room == null)
                {
                    // Without a room no reservation is made, and the booking stays pending.
                    return new Tuple<bool, string>(false, "strRoomsNotAvailableReorderOperationsInScheduler");
                }

                IOperationsServices operationService = this.container.Resolve<IOperationsServices>();

                var dto = await this.container.Resolve<IOnlineReservationMapService>().MapBookingToMobileReservationDto(options, room, booking);

                // A false result from the reservation call is reported with an
                // internal-server-error code and leaves the booking pending.
                if (!await operationService.MakeReservation(dto))
                {
                    return new Tuple<bool, string>(false, "InternalServerError");
                }

                // Success raises the event before confirming, in the same order as the other
                // confirm paths.
                this.ReservationConfirmationChanged?.Invoke(booking, EventArgs.Empty);

                await ConfirmBooking(booking);

                return new Tuple<bool, string>(true, "OK");
            }
            catch (Exception)
            {
                // Any exception is treated as a mapping error: the event is raised, and the
                // booking is confirmed and dropped.
                this.ReservationConfirmationChanged?.Invoke(booking, EventArgs.Empty);

                await ConfirmBooking(booking);

                return new Tuple<bool, string>(false, "strQuendooMappingError");
            }
        }

        /// <summary>
        /// Builds the action attached to desk notifications; the action runs only when a
        /// notification is opened.
        /// </summary>
        public Action GetDefaultnotificationCallBack()
        {
            return () =>
            {
                var service = this.container.Resolve<IPageManagerService>();
                // The translated menu caption serves as the page's identity: an open page with
                // that display name is activated; otherwise a new view and view model are wired
                // together and added.
                if (service.Pages.Any(p => p.DisplayName == Translator.GetString("mnuChannelManagerConnection")))
                {
                    service.ActivatePage(Translator.GetString("mnuChannelManagerConnection"));
                }
                else
                {
                    var viewModel = this.container.Resolve<QuendooChannelManagerViewModel>();
                    var view = new QuendooChannelManagerView();
                    viewModel.DisplayName = Translator.GetString("mnuChannelManagerConnection");
                    view.DataContext = viewModel;
                    viewModel.View = view;
                    this.container.Resolve<IPageManagerService>().Add(viewModel);
                }
            };
        }

        /// <summary>
        /// Removes the booking locally first, then posts the booking and revision ids plus
        /// per-operation details to the confirm endpoint for the API key of the booking's location.
        /// The removal happens before any await, so the booking leaves the dictionary even if the
        /// lookup or the post fails.
        /// </summary>
        public async Task ConfirmBooking(IBooking revisionToConfirm)
        {
            this.RemoveBooking(revisionToConfirm);

            string url = this.GenerateConfirmURL(BookingsPostConfirmComponenet, this.container.Resolve<ILocationsDatabaseService>().GetLocationById(revisionToConfirm.LocationMainId)?.ApiKey);

            // Operations recorded for this booking supply the item-level data in the confirmation.
            var operations = await container.Resolve<IOperationsDatabaseService>().GetOperationsListFromExternalSourceRevision(revisionToConfirm.BookingId);

            BookingConfirmDTO dto = GenerateConfirmDTO(revisionToConfirm, operations);

            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(dto));
                // The body is the serialized BookingConfirmDTO with an explicit JSON content type.
                content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");
                await client.PostAsync(url, content);
            }
        }

        /// <summary>
        /// Drops the booking from the dictionary and publishes a removal event whose notification
        /// carries only the booking id as MessageId, which is the id set on the notification
        /// published when the booking was queued. An id that is not present still publishes the
        /// event.
        /// </summary>
        public void RemoveBooking(IBooking booking)
        {
            INotification notification = this.container.Resolve<INotification>();

            notification.MessageId = booking.BookingId.ToString();

            this.reservations.TryRemove(booking.BookingId, out booking);

            this.container.Resolve<IEventAggregator>().GetEvent<RemoveNotificationEvent>().Publish(new NewNotificationEventArgs()
            {
                OnNotificationOpenedAction = null,
                Notification = notification
            });
        }

        /// <summary>
        /// True only for bookings wrapped with operations, which the poll creates for revisions of
        /// bookings that already have operations. Plain revisions and any exception yield false.
        /// </summary>
        public bool IsBookingEdited(IBooking booking)
        {

            try
            {
                if (booking is WrappedBookingDTO revisionDto)
                {
                    if (revisionDto.Operations.Any())
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }


        #endregion Public Interface Members

        #region Additional Methods
        /// <summary>
        /// Builds one AdditionalData per operation. Null operations, null reservations or non-room
        /// operation items give null fields rather than failing, and a null operation gives an
        /// empty self-check-in code.
        /// </summary>
        private BookingConfirmDTO GenerateConfirmDTO(IBooking revisionToConfirm, IEnumerable<IOperation> operations)
        {
            var dto = new BookingConfirmDTO()
            {
                BookingId = revisionToConfirm.BookingId,
                RevisionId = revisionToConfirm.RevisionId,
                BookingItems = operations.Select(op => new AdditionalData()
                {
                    BookingItemId = op?.Reservation?.BookingItemId,
                    ExternalReservationNumber = op?.Number,
                    SelfCheckinCode = this.GenerateSelfCheckinCode(op),
                    RoomNumber = (op?.OperationItem as IRoom)?.Number
                }).ToList(),
            };

            return dto;
        }
        /// <summary>
        /// Finds a location that is both among the user's active locations with the given API key
        /// and linked to the room type, then returns the main location record for it. The first
        /// matching id in the room type's list wins.
        /// </summary>
        private ILocation GetLocationByRoomTypeId(string apiKey, int roomTypeId)
        {
            var locationDb = container.Resolve<ILocationsDatabaseService>();
            var locationsServices = locationDb.GetAllActiveByUser();

            var locationIds = locationsServices.Where(l => l.ApiKey == apiKey).Select(l => l.LocationId);

            var roomTypeLocationIds = container.Resolve<ILocationsDatabaseService>().
                GetLocationIdsByRoomType(roomTypeId).Where(l => l.HasValue).Select(l => l.Value);

            var locationId = roomTypeLocationIds.FirstOrDefault(l => locationIds.Contains(l));
            var locationMainId = locationDb.GetLocationMainObjId(locationId);
            return locationDb.GetLocationById(locationMainId);
        }

        /// <summary>
        /// Derives a six-character uppercase code from the encrypted operation number after
        /// stripping the listed punctuation and symbol characters.
        /// </summary>
        private string GenerateSelfCheckinCode(IOperation operation)
        {
            if (operation is null)
            {
                return string.Empty;
            }

            var op = operation?.Number ?? string.Empty;
            var encodedText = Regex.Replace(Cryptography.Encrypt(op), "[.,!@#$%^&*()_+\\-=\\[\\]{};':\"\\\\|<>\\/?]", "");
            return encodedText.Substring(encodedText.Length - 6, 6).ToUpper();
        }

        #endregion

        #region Servers methods
        /// <summary>
        /// Arms the polling timer only once. Later calls while started fire one extra poll outside
        /// the timer without waiting for it.
        /// </summary>
        public void Start()
        {
            lock (this._lockable)
            {
                if (this.isStartedAlready)
                {
                    this.RequestReservations().ConfigureAwait(false);
                    return;
                }
                else
                {
                    this.isStartedAlready = true;
                }
            }

            // A zero due time runs the first poll immediately, then the timer repeats every 120
            // seconds.
            var dueTime = TimeSpan.Zero;
            var interval = TimeSpan.FromSeconds(120);

            this.Timer = new Timer(async e =>
            {
                // Skips a tick while a previous poll is still running.
                if (this.isCurrentlyReviseOperations) // already active
                {
                    return;
                }
                else
                {
                    this.isCurrentlyReviseOperations = true;
                    // ContinueWith clears the flag however the poll ends, including by exception,
                    // so one failed poll does not block later ticks.
                    await this.RequestReservations().ContinueWith(p => this.isCurrentlyReviseOperations = false);
                }

            }, null, dueTime, interval);
        }

        /// <summary>
        /// Clears the started flag and disposes the timer. A poll already in progress is not
        /// cancelled; it runs until it finishes or notices a dictionary swap.
        /// </summary>
        public void Stop()
        {
            this.isStartedAlready = false;
            this.Timer?.Dispose();
        }


        #endregion Server Methods


    }
}
