/*
 * Lists the pending bookings of two online channel services, Quendoo and HotelRunner, as one
 * filterable page, and turns a chosen booking into hotel operations. The Reservations getter fills
 * a list by mapping every booking of both services into a row view model, and the default
 * collection view wraps that same list with a date and text predicate, so the list is cleared and
 * refilled in place rather than replaced. Service events, an optional timer and the update action
 * refill it on the dispatcher thread. The generate command checks whether the booking was already
 * made, then picks generate or edit and single or group handling; a validation failure or
 * exception shows a message and cancels the booking. A finished reservation removes the row and
 * confirms the booking with Quendoo, or removes it from the HotelRunner service.
 */
namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Data;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.Services;
    using Telbebex.Framework.Core.Common;
    using Telbebex.Framework.Core.Interfaces.Services;
    using Telbebex.Framework.Core.ViewModels;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
    using Telbebex.Hotel.Core.Interfaces.Helpers;
    using Telbebex.Hotel.Core.Interfaces.Model;
    using Telbebex.Hotel.Core.Interfaces.Services;
    using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
    using Telbebex.Prism.Commands;
    using Unity;
    using Core = Telbebex.Hotel.Core;

    /// <summary>
    /// Class representing the model for the QuendooChannelManagerView
    /// </summary>
    public class QuendooChannelManagerViewModel : BasePageViewModel
    {
        /// <summary>
        /// Every service is resolved from this container at the point of use, and the Reservations
        /// getter needs it, so it must be set before that getter is first read.
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// Created lazily by the Reservations getter. The filtered view wraps this exact instance,
        /// so every refill clears it and adds rows rather than assigning a new list.
        /// </summary>
        private IList<ReservationLightViewModel> reservations;

        private ReservationLightViewModel selectedReservation;

        /// <summary>
        /// Default view over the reservations list, with FilterReservations as its predicate; each
        /// Refresh runs the predicate again for every row.
        /// </summary>
        private ICollectionView filteredReservationsView;

        private bool isExpanded;

        private string textFilterString;

        /// <summary>
        /// Stays null unless local configuration turns on automatic updates with a parsable,
        /// non-zero interval.
        /// </summary>
        private Timer automaticUpdateTimer = null;

        /// <summary>
        /// Null means no lower bound on a booking's check-in date.
        /// </summary>
        private DateTime? dateBeginFilter;

        /// <summary>
        /// Backing field for DateEndFilter property.
        /// </summary>
        private DateTime? dateEndFilter;

        /// <summary>
        /// Fixed once, at construction, from the first listed booking. It decides which service's
        /// events are subscribed, which service the update action asks to fetch, and which handlers
        /// the finalizer removes.
        /// </summary>
        private OnlineReservationType type;

        /// <summary>
        /// Created on first read and then reused.
        /// </summary>
        private DelegateCommand<object> clearFilterCommand;

        /// <summary>
        /// Backing field for GenerateHotelReservationCommand.
        /// </summary>
        private DelegateCommand<ReservationLightViewModel> generateHotelReservationCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuendooChannelManagerViewModel"/> class.
        /// </summary>
        /// <param name="container">The application container.</param>
        public QuendooChannelManagerViewModel(IUnityContainer container)
            : base(container)
        {
            // Stored first because reading Reservations two lines below resolves services through
            // it.
            this.container = container;
            var eventAggregator = container.Resolve<Telbebex.Prism.Events.IEventAggregator>();
            // A company switch empties the list; see OnActiveCompanyChangedEventHandler.
            eventAggregator.GetEvent<Telbebex.Core.Events.ActiveCompanyChangedEvent>().Subscribe(this.OnActiveCompanyChangedEventHandler);
            // Reading Reservations here triggers the lazy fill, so the view starts with the
            // current bookings and the type below can be read from the first row.
            this.filteredReservationsView = CollectionViewSource.GetDefaultView(this.Reservations);
            // The predicate is kept by the view and runs again on every Refresh, so changing a
            // filter only needs a refresh.
            this.filteredReservationsView.Filter = new Predicate<object>(this.FilterReservations);
            this.InitializeAutomaticReservationsUpdate();
            // With no bookings at all, the type falls back to the enum's default value, Quendoo.
            this.type = this.Reservations?.FirstOrDefault()?.Reservation?.Type ?? default;

            // Only the service that matches the type is subscribed, and only the Quendoo service
            // also routes confirmation changes to the event form of CancelReservation.
            switch (this.type)
            {
                case OnlineReservationType.Quendoo:
                    this.container.Resolve<IQuendooReservationService>().ReservationDataChanged += this.OnOnlineReservationsChange;
                    this.container.Resolve<IQuendooReservationService>().ReservationConfirmationChanged += this.CancelReservation;
                    break;
                case OnlineReservationType.HotelRunner:
                    this.container.Resolve<Core.Interfaces.Services.IHotelRunnerReservationService>().ReservationDataChanged += this.OnOnlineReservationsChange;
                    break;
                default: break;
            }

        }

        /// <summary>
        /// Finalizes an instance of the <see cref="QuendooChannelManagerViewModel"/> class.
        /// </summary>
        ~QuendooChannelManagerViewModel()
        {
            // Removes the same data-change handler the constructor added for the same type. The
            // confirmation handler is removed only by the close command.
            switch (this.type)
            {
                case OnlineReservationType.Quendoo:
                    this.container.Resolve<IQuendooReservationService>().ReservationDataChanged -= this.OnOnlineReservationsChange;
                    break;
                case OnlineReservationType.HotelRunner:
                    this.container.Resolve<Core.Interfaces.Services.IHotelRunnerReservationService>().ReservationDataChanged -= this.OnOnlineReservationsChange;
                    break;
                default: break;
            }
            this.automaticUpdateTimer?.Dispose();
        }

        /// <summary>
        /// The channel events and the running update timer hold this page, so it is never finalized
        /// while they do; closing the page releases them. Removing a handler that the type did not
        /// subscribe changes nothing.
        /// </summary>
        protected override void OnCloseCommandExecute(object parameter)
        {
            this.container.Resolve<IQuendooReservationService>().ReservationDataChanged -= this.OnOnlineReservationsChange;
            this.container.Resolve<IQuendooReservationService>().ReservationConfirmationChanged -= this.CancelReservation;
            this.container.Resolve<Core.Interfaces.Services.IHotelRunnerReservationService>().ReservationDataChanged -= this.OnOnlineReservationsChange;
            this.automaticUpdateTimer?.Dispose();
            base.OnCloseCommandExecute(parameter);
        }

        /// <summary>
        /// Gets the list with all bookings
        /// </summary>
        public IList<ReservationLightViewModel> Reservations
        {
            get
            {
                // The list is filled only when it is still null. A list that a company change has
                // emptied is not null, so this getter does not refill it.
                if (this.reservations == null)
                {
                    this.reservations = new List<ReservationLightViewModel>();
                    this.InitializeReservations();
                }

                return this.reservations;
            }
        }

        /// <summary>
        /// Gets or sets the selected booking
        /// </summary>
        public ReservationLightViewModel SelectedReservation
        {
            get
            {
                return this.selectedReservation;
            }

            set
            {
                // Reference comparison: setting the same row again raises no notification.
                if (this.selectedReservation == value)
                {
                    return;
                }

                this.selectedReservation = value;
                this.OnPropertyChanged(nameof(this.SelectedReservation));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the left filter toolbar is expanded or not.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                if (this.isExpanded == value)
                {
                    return;
                }

                this.isExpanded = value;
                this.OnPropertyChanged(nameof(this.IsExpanded));
            }
        }

        /// <summary>
        /// Gets or sets the string for filtering booking by.
        /// </summary>
        public string TextFilterString
        {
            get
            {
                return this.textFilterString;
            }

            set
            {
                // An unchanged string skips the notification and the refresh. Any real change
                // filters all rows again at once.
                if (this.textFilterString == value)
                {
                    return;
                }

                this.textFilterString = value;
                this.OnPropertyChanged(nameof(this.TextFilterString));
                this.ApplyFilter();
            }
        }

        /// <summary>
        /// Gets or sets the DateBeginFilter. Is used to filter bookings by their date.
        /// </summary>
        public DateTime? DateBeginFilter
        {
            get
            {
                return this.dateBeginFilter;
            }

            set
            {
                // Nullable comparison, so setting null over null does nothing, and setting null
                // over a date removes the bound and filters again.
                if (value == this.dateBeginFilter)
                {
                    return;
                }

                this.dateBeginFilter = value;
                this.OnPropertyChanged(nameof(this.DateBeginFilter));
                this.ApplyFilter();
            }
        }

        /// <summary>
        /// Gets or sets the DateEndFilter. Is used to filter bookings by their date.
        /// </summary>
        public DateTime? DateEndFilter
        {
            get
            {
                return this.dateEndFilter;
            }

            set
            {
                if (value == this.dateEndFilter)
                {
                    return;
                }

                this.dateEndFilter = value;
                this.OnPropertyChanged(nameof(this.DateEndFilter));
                this.ApplyFilter();
            }
        }

        /// <summary>
        /// Gets the ClearFilterCommand.
        /// </summary>
        public DelegateCommand<object> ClearFilterCommand
        {
            get
            {
                if (this.clearFilterCommand == null)
                {
                    // ClearFilter ignores the command parameter.
                    this.clearFilterCommand = new DelegateCommand<object>(this.ClearFilter);
                }

                return this.clearFilterCommand;
            }
        }

        /// <summary>
        /// Gets the GenerateHotelReservationCommand
        /// </summary>
        public DelegateCommand<ReservationLightViewModel> GenerateHotelReservationCommand
        {
            get
            {
                if (this.generateHotelReservationCommand == null)
                {
                    // The async lambda runs as a fire-and-forget action, so Execute returns before
                    // the booking is handled. The parameter is dereferenced, so the bound row must
                    // not be null.
                    this.generateHotelReservationCommand = new DelegateCommand<ReservationLightViewModel>(async (reservation) =>
                   {
                       await this.InitializeReservation(reservation.Reservation);
                   });
                }

                return this.generateHotelReservationCommand;
            }
        }

        private void OnOnlineReservationsChange(object sender, EventArgs eventArgs)
        {
            // Refills the list the filtered view wraps from the current bookings of both services,
            // whichever service raised the event. Not awaited; the refill and the refresh are queued
            // on the dispatcher thread, where the view reads the list, and this handler returns at once.
            this.container.Resolve<IDispatcherThreadService>().InvokeAsync(() =>
            {
                this.reservations.Clear();
                var hotelRunnerReservations = this.container.Resolve<Core.Interfaces.Services.IHotelRunnerReservationService>().Bookings;

                // Union yields the Quendoo bookings first and then the HotelRunner ones, and skips
                // any booking that compares equal to one already yielded.
                foreach (var item in this.container.Resolve<Core.Interfaces.Services.ExternalServices.IQuendooReservationService>().Bookings.Union(hotelRunnerReservations))
                {
                    var reservation = this.MapBookingItemToReservation(item);
                    this.reservations.Add(reservation);
                }

                // Runs the filter again over the refilled rows and tells the view that
                // Reservations changed.
                this.RefreshBookings();
            }).ConfigureAwait(false);
        }

        private void CancelReservation(object sender, EventArgs eventArgs)
        {
            // A sender that is not a booking is ignored.
            if (!(sender is IBooking booking))
            {
                return;
            }

            // The id is read now so that the queued work matches rows by id alone.
            int? itemId = booking.BookingId;

            // The row removal and the view refresh are sent to the dispatcher thread because this
            // event may be raised off the UI thread.
            this.container.Resolve<IDispatcherThreadService>().InvokeAsync(() =>
            {
                // If no row has this id, the search gives null, and removing null from the list
                // leaves it unchanged.
                var removableItem = this.reservations.FirstOrDefault(r => r.Reservation.Booking.BookingId == itemId);
                this.reservations.Remove(removableItem);
                this.filteredReservationsView.Refresh();
            });

            // Started without awaiting, so the handler returns at once.
            this.OnPropertyChangedAsync(nameof(this.Reservations)).ConfigureAwait(false);
        }

        /// <summary>
        /// Asks the active channel's service to fetch bookings again. It then refills the list from
        /// the refreshed services.
        /// </summary>
        internal async Task UpdateReservationsAction()
        {
            // For any type other than the two channels, nothing is fetched, but the list below is
            // still rebuilt from both services' current bookings.
            switch (this.type)
            {
                case OnlineReservationType.Quendoo:
                    // Quendoo bookings are fetched through the helper service, HotelRunner
                    // bookings through the reservation service itself.
                    await container.Resolve<IQuendooHelperService>().UpdateQuendooReservations();
                    break;
                case OnlineReservationType.HotelRunner:
                    await container.Resolve<IHotelRunnerReservationService>().UpdateHotelRunnerReservations();
                    break;
                default: break;
            }
            // The list the filtered view wraps is refilled, so the filter keeps acting on it. The timer
            // calls this off the UI thread, so the refill runs on the dispatcher thread, where the view
            // reads the list.
            await this.container.Resolve<IDispatcherThreadService>().InvokeAsync(() =>
            {
                // The list is cleared first because InitializeReservations only appends rows.
                this.reservations.Clear();
                this.InitializeReservations();
                this.RefreshBookings();
            });
        }

        private void InitializeAutomaticReservationsUpdate()
        {
            // The stored value must equal true.ToString(), that is "True", exactly; the string
            // comparison is ordinal, so "true" or "TRUE" leaves the timer off.
            if (true.ToString() == this.container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKeyBase.SchedulerAutomaticUpdateIsActive)?.ToString())
            {
                var timeInterval = new TimeSpan();
                // The interval is read as a TimeSpan string. For example, "00:05:00" parses to
                // five minutes.
                var isTimeIntervalParsed = TimeSpan.TryParse(this.container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKeyBase.SchedulerAutomaticUpdateTimeInterval)?.ToString(), out timeInterval);

                // A missing or unreadable interval leaves the timer null, so no automatic updates
                // run.
                if (isTimeIntervalParsed == false)
                {
                    return;
                }

                // A zero interval is skipped because System.Timers.Timer does not accept an
                // interval of zero.
                if (timeInterval == default(TimeSpan))
                {
                    return;
                }

                // For example, five minutes gives an interval of 300000 milliseconds.
                this.automaticUpdateTimer = new Timer(timeInterval.TotalMilliseconds);
                this.automaticUpdateTimer.AutoReset = true;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so each channel fetch
                // runs off the UI thread and repeats while AutoReset is true.
                this.automaticUpdateTimer.Elapsed += async (s, e) => await this.UpdateReservationsAction();
                this.automaticUpdateTimer.Start();
            }
        }

        private void OnActiveCompanyChangedEventHandler(object obj)
        {
            // Empties the shared list and announces the change. The list stays empty until a
            // service event or an update refills it, since the getter refills only a null list.
            this.reservations.Clear();
            this.OnPropertyChanged(nameof(this.Reservations));
        }

        /// <summary>
        /// Entry point of the generate command. It goes on only when CheckIfReservationAlreadyMade
        /// returns true, which means the booking is not yet fully made.
        /// </summary>
        private async Task InitializeReservation(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation)
        {
            if (await this.CheckIfReservationAlreadyMade(reservation))
            {
                // Operations already stored for this booking and revision. They are used only to
                // choose an edit target in the single-item branch.
                var operations = await this.container.Resolve<IOperationsDatabaseService>().GetOperationsForRevision(reservation.Booking.BookingId, reservation.Booking.RevisionId);
                // A non-empty result sends the booking down an edit path; an empty one sends it
                // down a generate path.
                var hiddenOperations = await this.container.Resolve<IOperationsDatabaseService>().GetEditedFromExternalSource(reservation.Booking);

                switch (reservation.Type)
                {
                    case OnlineReservationType.Quendoo:
                        // The group or single choice counts the items with a positive quantity.
                        // For example, quantities 1, 2 and 0 give a count of 2, so the group path
                        // is taken; quantities 1 and 0 give the single path.
                        if (!hiddenOperations.Any())
                        {
                            if (reservation.Booking.BookingItems.Count(p => p.Quantity > 0) > 1)
                            {
                                await this.GenerateGroupReservationAction(reservation);
                            }
                            else
                            {
                                await this.GenerateReservationAction(reservation);
                            }
                        }
                        else
                        {
                            if (reservation.Booking.BookingItems.Count(p => p.Quantity > 0) > 1)
                            {
                                await this.EditGroupReservationAction(reservation, hiddenOperations);
                            }
                            else
                            {
                                // With exactly one stored operation and exactly one non-zero item,
                                // the only hidden operation is edited. SingleOrDefault throws if
                                // there is more than one, and the catch in the edit action handles
                                // that.
                                if (operations?.Count() == 1 && reservation.Booking.BookingItems.Count(p => p.Quantity != 0) == 1)
                                {
                                    await this.EditReservationAction(reservation, hiddenOperations.SingleOrDefault());
                                }
                                else
                                {
                                    // Otherwise the hidden operation whose reservation points at
                                    // the booking's first item is edited, taking the first item in
                                    // list order whatever its quantity.
                                    await this.EditReservationAction(reservation, hiddenOperations.FirstOrDefault(p => p.Reservation.BookingItemId == reservation.Booking.BookingItems.FirstOrDefault().BookingItemId));
                                }
                            }
                        }

                        break;

                    // The same decision tree as for Quendoo, sending each case to the HotelRunner
                    // actions.
                    case OnlineReservationType.HotelRunner:
                        if (!hiddenOperations.Any())
                        {
                            if (reservation.Booking.BookingItems.Count(p => p.Quantity > 0) > 1)
                            {
                                await this.GenerateHotelRunnerGroupReservationAction(reservation);
                            }
                            else
                            {
                                await this.GenerateHotelRunnerReservationAction(reservation);
                            }
                        }
                        else
                        {
                            if (reservation.Booking.BookingItems.Count(p => p.Quantity > 0) > 1)
                            {
                                await this.EditHotelRunnerGroupReservationAction(reservation, hiddenOperations);
                            }
                            else
                            {
                                if (operations?.Count() == 1 && reservation.Booking.BookingItems.Count(p => p.Quantity != 0) == 1)
                                {
                                    await this.EditHotelRunnerReservationAction(reservation, hiddenOperations.SingleOrDefault());
                                }
                                else
                                {
                                    await this.EditHotelRunnerReservationAction(reservation, hiddenOperations.FirstOrDefault(p => p.Reservation.BookingItemId == reservation.Booking.BookingItems.FirstOrDefault().BookingItemId));
                                }
                            }
                        }

                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Edits the existing operation of a single-item Quendoo booking. It re-reads the booking
        /// from the Quendoo service by id, and shows a room-shortage message, or a mapping error
        /// and cancellation, when the edit cannot go ahead.
        /// </summary>
        private async Task EditReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation, IOperation operation)
        {
            // If the service no longer has this booking, the search gives null, the next line
            // throws inside the try, and the catch shows the mapping error without cancelling.
            var booking = this.container.Resolve<IQuendooReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                var bookingItem = booking.BookingItems.FirstOrDefault(p => p.Quantity != 0);
                var quendooHelperService = this.container.Resolve<IQuendooHelperService>();
                // Builds the pricelist, titular and service options that
                // ValidateSingleReservationData checks next.
                var options = await quendooHelperService.GenerateOption(booking, bookingItem);
                var roomType = this.container.Resolve<Core.Interfaces.Services.IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(bookingItem.RoomExtendedTypeIdentifier.GetValueOrDefault());

                // Unmapped data cancels the booking: its row is removed and the channel service is
                // told.
                if (!this.ValidateSingleReservationData(options, roomType, "strQuendooMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                // The room is chosen within the location that matches the reservation's location
                // key and the room type, with the existing operation passed so that its room can
                // be kept.
                var response = await quendooHelperService.SetRoom(roomType, booking, this.GetLocationByRoomTypeId(reservation?.Location?.ApiKey, (int)roomType.Identifier), operation);
                // When no room can be set, the booking stays listed, so it can be handled again
                // after the scheduler is rearranged.
                if (response == null)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // The callback removes the row and confirms or removes the booking once the user
                // finishes the verification.
                this.container.Resolve<Core.Interfaces.Helpers.IReservationGenerator>().OpenToVerifyExternalEdit(this.container, operation, booking, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strQuendooMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Group edit for Quendoo: it validates every item, checks that all items fit into rooms,
        /// then opens the verification for the operation group of the hidden operations.
        /// </summary>
        private async Task EditGroupReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation, IEnumerable<IOperation> hiddenOperations)
        {
            var booking = this.container.Resolve<IQuendooReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                if (!await this.ValidateMultipleReservationData(booking, "strQuendooMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                if (!await this.CanAccomodateOnRooms(booking))
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // The first hidden operation that has a group gives the group. If none has one,
                // null is passed on.
                var operationGroup = hiddenOperations.Select(p => p.OperationGroup).Where(p => p != null).FirstOrDefault();
                await this.container.Resolve<Core.Interfaces.Helpers.IReservationGenerator>().OpenToVerifyExternalEdit(this.container, operationGroup, booking, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strQuendooMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Returns true when the booking still needs work. If all its reservations are already
        /// made, it shows a message, refreshes the list, and returns false so the caller stops.
        /// </summary>
        private async Task<bool> CheckIfReservationAlreadyMade(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation)
        {
            var isReservationAlreadyMade = this.container.Resolve<IOperationsDatabaseService>().CheckIfAllReservationHasBeenMade(reservation.Booking.BookingId);
            if (isReservationAlreadyMade)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strQuendooReservationAlreadyMade"), Translator.GetString("strQuendooReservationAlreadyMadeError"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // Fetching again lets the list drop a booking that was already made.
                await this.UpdateReservationsAction();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a group reservation for a Quendoo booking with more than one positive-quantity
        /// item, after validation and a room-fit check.
        /// </summary>
        private async Task GenerateGroupReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation)
        {
            var booking = this.container.Resolve<IQuendooReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                if (!await this.ValidateMultipleReservationData(booking, "strQuendooMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                if (!await this.CanAccomodateOnRooms(booking))
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                this.container.Resolve<Core.Interfaces.Helpers.IReservationGenerator>().GenerateGroupReservation(this.container, booking, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strQuendooMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Simulates room allocation for every non-zero item. Each chosen room is taken out of a
        /// working copy of all rooms, so later items cannot share it. For example, two items of the
        /// same type and one usable room of that type: the first takes it and the second gets null,
        /// so the result is false.
        /// </summary>
        private async Task<bool> CanAccomodateOnRooms(IBooking booking)
        {
            var quendooHelperService = this.container.Resolve<IQuendooHelperService>();
            IEnumerable<IRoom> rooms = await this.container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync();
            var roomsList = new List<IRoom>(rooms);
            foreach (var bookingItem in booking.BookingItems.Where(p => p.Quantity != 0))
            {
                var operation = await this.container.Resolve<IOperationsDatabaseService>().GetOperationFromExternalSourceRevision(bookingItem.BookingItemId);
                var roomExtendedType = this.container.Resolve<IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(bookingItem.RoomExtendedTypeIdentifier.GetValueOrDefault());
                // Only rooms whose extended room type matches the item's type are candidates.
                IEnumerable<IRoom> roomsByType = roomsList.Where(r => r.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == roomExtendedType.Identifier);

                IRoom roomToAccomodate = null;
                // The room held by the item's existing operation is tried first, so that an edit
                // keeps its room where it can.
                if (operation != null && roomsByType.Any(p => p.Equals(operation.OperationItem)))
                {
                    roomToAccomodate = await quendooHelperService.SetRoom(bookingItem, booking, roomsByType.Where(p => p.Equals(operation.OperationItem)), operation);
                }

                // With no existing room, or if that room cannot be set, any room of the type is
                // tried.
                if (roomToAccomodate == null)
                {
                    roomToAccomodate = await quendooHelperService.SetRoom(bookingItem, booking, roomsByType, operation);
                }

                if (roomToAccomodate != null)
                {
                    roomsList.Remove(roomToAccomodate);
                }
                else
                {
                    // One item that cannot be placed makes the whole booking fail, and no later
                    // items are tried.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new single reservation for a Quendoo booking: options first, then validation,
        /// then a room in the mapped location with no existing operation.
        /// </summary>
        private async Task GenerateReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation)
        {
            var booking = this.container.Resolve<IQuendooReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                var bookingItem = booking.BookingItems.FirstOrDefault(p => p.Quantity != 0);

                var quendooHelperService = this.container.Resolve<IQuendooHelperService>();
                var options = await quendooHelperService.GenerateOption(booking, bookingItem);
                var roomType = this.container.Resolve<Core.Interfaces.Services.IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(bookingItem.RoomExtendedTypeIdentifier.GetValueOrDefault());

                if (!this.ValidateSingleReservationData(options, roomType, "strQuendooMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                // A null operation is passed because nothing exists yet to keep a room for.
                var roomToAccomodate = await quendooHelperService.SetRoom(roomType, booking, this.GetLocationByRoomTypeId(reservation?.Location?.ApiKey, (int)roomType.Identifier), null);
                if (roomToAccomodate == null)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // On completion the row is removed and the booking is confirmed with Quendoo.
                await this.container.Resolve<Core.Interfaces.Helpers.IReservationGenerator>().GenerateReservation(this.container, options, roomToAccomodate, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strQuendooMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Single HotelRunner booking. Unlike the Quendoo path, the room is set before the options
        /// are built, because GenerateOption needs the chosen room's location.
        /// </summary>
        private async Task GenerateHotelRunnerReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation)
        {
            var booking = this.container.Resolve<IHotelRunnerReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                var bookingItem = booking.BookingItems.FirstOrDefault(p => p.Quantity != 0);

                var service = this.container.Resolve<IHotelRunnerReservationService>();
                var roomType = this.container.Resolve<Core.Interfaces.Services.IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(bookingItem.RoomExtendedTypeIdentifier.GetValueOrDefault());

                var roomToAccomodate = await service.SetRoom(roomType, booking, null, null);
                // A room type that has no mapping cancels the booking with the HotelRunner mapping
                // message.
                if (roomType == null)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strHotelRunnerMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    await this.CancelReservation(booking);
                    return;
                }

                if (roomToAccomodate == null)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // The options take the location of the room that was just chosen.
                var options = await service.GenerateOption(booking, bookingItem, roomToAccomodate.Location);

                // Missing pricelist, titular or service mapping cancels the booking.
                if (!this.ValidateSingleReservationData(options, roomType, "strHotelRunnerMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                await this.container.Resolve<IReservationGenerator>().GenerateReservation(this.container, options, roomToAccomodate, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strHotelRunnerMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Edit of a single HotelRunner booking. The existing operation is passed to SetRoom, and
        /// the options built here serve only the validation before the verification window opens.
        /// </summary>
        private async Task EditHotelRunnerReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation, IOperation operation)
        {
            var booking = this.container.Resolve<IHotelRunnerReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                var bookingItem = booking.BookingItems.FirstOrDefault(p => p.Quantity != 0);

                var service = this.container.Resolve<IHotelRunnerReservationService>();
                var roomType = this.container.Resolve<Core.Interfaces.Services.IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(bookingItem.RoomExtendedTypeIdentifier.GetValueOrDefault());

                var roomToAccomodate = await service.SetRoom(roomType, booking, operation, null);
                if (roomType == null)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strHotelRunnerMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    await this.CancelReservation(booking);
                    return;
                }

                if (roomToAccomodate == null)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                var options = await service.GenerateOption(booking, bookingItem, roomToAccomodate.Location);

                if (!this.ValidateSingleReservationData(options, roomType, "strHotelRunnerMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                // The verification edits the existing operation; the callback finishes the
                // booking.
                this.container.Resolve<IReservationGenerator>().OpenToVerifyExternalEdit(this.container, operation, booking, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strHotelRunnerMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Group creation for HotelRunner, with the same validation and room-fit check as the
        /// Quendoo group path but the HotelRunner message key.
        /// </summary>
        private async Task GenerateHotelRunnerGroupReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation)
        {
            var booking = this.container.Resolve<IHotelRunnerReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                if (!await this.ValidateMultipleReservationData(booking, "strHotelRunnerMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                if (!await this.CanAccomodateOnRooms(booking))
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // On completion the row is removed and the booking is removed from the HotelRunner
                // service.
                this.container.Resolve<Core.Interfaces.Helpers.IReservationGenerator>().GenerateGroupReservation(this.container, booking, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strHotelRunnerMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Group edit for HotelRunner, which opens the first non-null operation group of the hidden
        /// operations for verification.
        /// </summary>
        private async Task EditHotelRunnerGroupReservationAction(Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO reservation, IEnumerable<IOperation> hiddenOperations)
        {
            var booking = this.container.Resolve<IHotelRunnerReservationService>().Bookings.FirstOrDefault(p => p.BookingId == reservation.Booking.BookingId);
            try
            {
                if (!await this.ValidateMultipleReservationData(booking, "strHotelRunnerMappingError"))
                {
                    await this.CancelReservation(booking);
                    return;
                }

                if (!await this.CanAccomodateOnRooms(booking))
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRoomsNotAvailableReorderOperationsInScheduler"), Translator.GetString("strAttention"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                var operationGroup = hiddenOperations.Select(p => p.OperationGroup).FirstOrDefault(p => p != null);
                await this.container.Resolve<IReservationGenerator>().OpenToVerifyExternalEdit(this.container, operationGroup, booking, async (p) =>
                {
                    await this.OnReservationComplete(p);
                });
            }
            catch (Exception)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strHotelRunnerMappingError"), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);

                if (booking != null)
                {
                    await this.CancelReservation(booking);
                }
            }
        }

        /// <summary>
        /// Finds the location for a room type among the user's active locations that share the
        /// reservation's key. For example, if the keyed locations are {3, 7} and the room type
        /// lists locations 5, 7, 3, the first listed one in the keyed set is 7. With no match the
        /// id is 0.
        /// </summary>
        private ILocation GetLocationByRoomTypeId(string apiKey, int roomTypeId)
        {
            var locationService = this.container.Resolve<ILocationsDatabaseService>();
            var locations = locationService.GetAllActiveByUser();
            var locationIds = locations.Where(l => l.ApiKey == apiKey).Select(l => l.LocationId);
            var allLocationIds = container.Resolve<ILocationsDatabaseService>().GetLocationIdsByRoomType(roomTypeId).Where(l => l.HasValue).Select(l => l.Value);
            int locationIdForRoomTypeId = allLocationIds.FirstOrDefault(l => locationIds.Contains(l));
            // The chosen location id is mapped to its main object id, and that location is
            // returned.
            var locationMainObjId = locationService.GetLocationMainObjId(locationIdForRoomTypeId);

            return locationService.GetLocationById(locationMainObjId);
        }

        /// <summary>
        /// Checks a booking before group handling: it needs a client, and every item, including
        /// zero-quantity ones, needs a room type and fully mapped services. A pricelist is required
        /// only for Quendoo bookings. The first failure shows the given message and returns false.
        /// </summary>
        private async Task<bool> ValidateMultipleReservationData(IBooking booking, string message)
        {
            if (booking.Client == null)
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString(message), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            foreach (var item in booking.BookingItems)
            {
                // A missing pricelist id becomes 0 before the lookup.
                var pricelist = await this.container.Resolve<IPricelistDatabaseService>().GetPricelistByMainId(item.PricelistMainId.GetValueOrDefault());
                var roomType = this.container.Resolve<Core.Interfaces.Services.IRoomExtendedTypeDatabaseService>().GetContextRoomTypeByIndentifier(item.RoomExtendedTypeIdentifier.GetValueOrDefault());

                if (pricelist == null && booking.Type == OnlineReservationType.Quendoo)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString(message), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                if (roomType == null)
                {
                    this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString(message), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                var services = item.Services;
                // Any service without a ServiceAndItemId stops the check.
                foreach (var service in services)
                {
                    if (service.ServiceAndItemId == null)
                    {
                        this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString(message), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fails when any of the pricelist, the titular, the room type or a service mapping is
        /// missing. The message key varies with the channel, but the caption is always the same
        /// key.
        /// </summary>
        private bool ValidateSingleReservationData(IInitializeOperationOptionsExtended options, IRoomExtendedType roomType, string message)
        {
            if (options.Pricelist == null || options.Titular == null || roomType == null || options.Services.Any(p => p.ServiceAndItemId == null))
            {
                this.container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString(message), Translator.GetString("strQuendooError"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes a booking off the page and off its channel. The row is removed, the view is
        /// refreshed on the dispatcher, then Quendoo is sent ConfirmBooking, or HotelRunner drops
        /// the booking from its list.
        /// </summary>
        private async Task CancelReservation(IBooking booking)
        {
            var itemId = booking.BookingId;
            // Rows are matched by booking id. If there is no match, nothing is removed.
            var removableItem = this.reservations.FirstOrDefault(r => r.Reservation.Booking.BookingId == itemId);
            this.reservations.Remove(removableItem);

            await this.container.Resolve<IDispatcherThreadService>().InvokeAsync(() =>
            {
                this.filteredReservationsView.Refresh();
            });
            await this.OnPropertyChangedAsync(nameof(this.Reservations));

            switch (booking.Type)
            {
                case OnlineReservationType.Quendoo:
                    await this.container.Resolve<IQuendooReservationService>().ConfirmBooking(booking);
                    break;
                case OnlineReservationType.HotelRunner:
                    this.container.Resolve<IHotelRunnerReservationService>().RemoveBooking(booking);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Called by the reservation generator when an operation is saved. The row is found by the
        /// operation's booking id and removed, and its type decides which service finishes the
        /// booking.
        /// </summary>
        private async Task OnReservationComplete(IOperation operation)
        {
            IBooking booking = null;

            int? bookingId = operation.Reservation.BookingId;
            var resDto = this.reservations.FirstOrDefault(r => r.Reservation.Booking.BookingId == bookingId);

            this.reservations.Remove(resDto);

            await this.container.Resolve<IDispatcherThreadService>().InvokeAsync(() =>
            {
                this.filteredReservationsView.Refresh();
            });
            await this.OnPropertyChangedAsync(nameof(this.Reservations));

            // The type comes from the removed row. If no row matched, it is null and neither
            // service is touched.
            var type = resDto?.Reservation?.Type;
            if (type != null)
            {
                switch (type)
                {
                    case OnlineReservationType.Quendoo:
                        // The booking is looked up again in the service, so a booking already gone
                        // from it is skipped.
                        booking = this.container.Resolve<IQuendooReservationService>().Bookings.FirstOrDefault(b => b.BookingId == bookingId);
                        if (booking != null)
                        {
                            await this.container.Resolve<IQuendooReservationService>().ConfirmBooking(booking);

                        }

                        break;
                    case OnlineReservationType.HotelRunner:
                        booking = this.container.Resolve<IHotelRunnerReservationService>().Bookings.FirstOrDefault(b => b.BookingId == bookingId);
                        if (booking != null)
                        {
                            this.container.Resolve<IHotelRunnerReservationService>().RemoveBooking(booking);
                        }

                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Appends rows for the current bookings of both services. Callers start from an empty
        /// list.
        /// </summary>
        private void InitializeReservations()
        {
            var hotelRunnerReservations = this.container.Resolve<Core.Interfaces.Services.IHotelRunnerReservationService>().Bookings;

            foreach (var item in this.container.Resolve<Core.Interfaces.Services.ExternalServices.IQuendooReservationService>().Bookings.Union(hotelRunnerReservations))
            {
                var reservation = this.MapBookingItemToReservation(item);
                this.reservations.Add(reservation);
            }
        }

        /// <summary>
        /// Wraps a booking into a row with its dates, client name, item count and location.
        /// Bookings of the wrapped type become edited rows, and all others become plain rows.
        /// </summary>
        private ReservationLightViewModel MapBookingItemToReservation(IBooking booking)
        {
            var reservation = new Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.ReservationDTO()
            {
                Booking = booking,
                Type = booking.Type,
                FromDate = booking.CheckinDate,
                ToDate = booking.CheckoutDate,
                TitularName = booking.Client.Name,
                RoomsNumber = booking.BookingItems.Count(),
                Location = this.container.Resolve<Core.Interfaces.Services.ILocationsDatabaseService>().GetLocationById(booking.LocationMainId)
            };

            if (booking is Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.WrappedBookingDTO)
            {
                return new EditedReservationLightViewModel(this.container, reservation);
            }
            else
            {
                return new ReservationLightViewModel(this.container, reservation);
            }
        }

        /// <summary>
        /// Every filter change goes through here.
        /// </summary>
        private void ApplyFilter()
        {
            this.RefreshBookings();
        }

        /// <summary>
        /// Runs the predicate again for all rows, then announces Reservations so bound totals
        /// update.
        /// </summary>
        private void RefreshBookings()
        {
            this.filteredReservationsView.Refresh();
            this.OnPropertyChanged(nameof(this.Reservations));
        }

        /// <summary>
        /// A row is shown only if both the date and the text filter accept it.
        /// </summary>
        private bool FilterReservations(object obj)
        {
            var reservation = obj as ReservationLightViewModel;

            return this.FilterBookingsByDate(reservation) && this.FilterBookingsByTextFilter(reservation);
        }

        /// <summary>
        /// Case-insensitive substring search over the titular, location, advance items, room types
        /// and external number. For example, "dbl" matches a room types text of "DBL Sea View". An
        /// empty filter shows every row.
        /// </summary>
        private bool FilterBookingsByTextFilter(ReservationLightViewModel reservation)
        {
            if (string.IsNullOrEmpty(this.TextFilterString))
            {
                return true;
            }

            // A row with no titular name and no location passes any text filter.
            if (string.IsNullOrEmpty(reservation.TitularName) && reservation.Reservation.Location == null)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(reservation.TitularName) && reservation.TitularName.IndexOf(this.TextFilterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(reservation.LocationName) && reservation.LocationName.IndexOf(this.TextFilterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(reservation.AdvanceItemsText) && reservation.AdvanceItemsText.IndexOf(this.TextFilterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(reservation.RoomTypesText) && reservation.RoomTypesText.IndexOf(this.TextFilterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(reservation.ExternalReservationNumber) && reservation.ExternalReservationNumber.IndexOf(this.TextFilterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only whole dates are compared, and times are ignored. With a begin date of the 10th and
        /// an end date of the 15th, a stay from the 12th to the 14th passes, while one from the 9th
        /// to the 12th fails because it starts before the begin date.
        /// </summary>
        private bool FilterBookingsByDate(ReservationLightViewModel reservation)
        {
            if (!this.DateBeginFilter.HasValue && !this.DateEndFilter.HasValue)
            {
                return true;
            }

            if (this.DateBeginFilter.HasValue && !this.DateEndFilter.HasValue)
            {
                // With only a begin date, the check-in must be on or after it.
                return reservation.FromDate.Date >= this.DateBeginFilter.Value.Date;
            }

            if (!this.DateBeginFilter.HasValue && this.DateEndFilter.HasValue)
            {
                // With only an end date, the check-out must be on or before it.
                return reservation.ToDate.Date <= this.DateEndFilter.Value.Date;
            }

            return reservation.FromDate.Date >= this.DateBeginFilter.Value.Date && reservation.ToDate.Date <= this.DateEndFilter.Value.Date;
        }

        /// <summary>
        /// The backing fields are set directly so that the filter runs once at the end rather than
        /// once for each property setter.
        /// </summary>
        private void ClearFilter(object obj)
        {
            this.textFilterString = null;
            this.OnPropertyChanged(nameof(this.TextFilterString));

            this.dateBeginFilter = null;
            this.OnPropertyChanged(nameof(this.DateBeginFilter));

            this.dateEndFilter = null;
            this.OnPropertyChanged(nameof(this.DateEndFilter));

            this.ApplyFilter();
        }
    }
}
