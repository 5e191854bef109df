/*
 * Wraps a reservation DTO for display as a compact card, exposing the titular, dates, room count
 * and derived texts. The constructor starts filling in location names, paid advances and room-type
 * counts, then raises change notifications through the dispatcher service. The image loads lazily
 * on first read. Location lookup depends on the reservation type: Quendoo matches locations by API
 * key and HotelRunner by HRId; other types leave the names empty.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Services;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels
{
    public class ReservationLightViewModel : BaseViewModel
    {
        private IUnityContainer _container;
        private ReservationDTO _reservation;
        private byte[] image;
        private string roomTypesText;
        private string advancesText;
        private string locatonNames;

        public ReservationLightViewModel(IUnityContainer container, ReservationDTO reservation)
        {
            _container = container;
            _reservation = reservation;
            // The task is not awaited. Code before the first dispatcher await still runs inside
            // the constructor, so the database lookups happen here, but the change notifications
            // may arrive after construction.
            InitializeAdditionalDataAsync().ConfigureAwait(false);
        }

        private async Task InitializeAdditionalDataAsync()
        {
            switch (_reservation.Type)
            {
                case OnlineReservationType.Quendoo:
                    SetQuendooLocationNames();
                    break;

                case OnlineReservationType.HotelRunner:
                    GetHotelRunnerLocationNames();
                    break;
            }

            // Only plans with a PaidDate count as advances. Amount 50, Currency "EUR" and method
            // "card" add the line "50 EUR CARD".
            foreach (var payment in _reservation.Booking?.PaymentPlans)
            {
                if (payment.PaidDate != null)
                {
                    advancesText += $"{payment.Amount} {payment.Currency} {(payment.PaymentMethodType?.ToUpper() ?? string.Empty)} \n";
                }
            }

            // Gives one entry per booking item with a nonzero quantity, so the count below is the
            // number of items of a type, not the sum of their quantities. Two items of type 4 with
            // quantities 1 and 3 give "2х <type name>".
            var bookingItemsRoomTypeIds = _reservation.Booking.BookingItems.Where(p => p.Quantity != 0).Select(p => p.RoomExtendedTypeIdentifier).Where(p => p.HasValue).Select(p => (int)p.GetValueOrDefault());

            foreach (var item in GetNeededTypes())
            {
                roomTypesText += $"{bookingItemsRoomTypeIds.Count(p => (int)item.Identifier == p)}х {item.ExtendedTypeName}\n";
            }

            // Removes the trailing newline. A text that stays null because nothing was appended is
            // left null by "?.".
            advancesText = advancesText?.TrimEnd('\n');
            roomTypesText = roomTypesText?.TrimEnd('\n');
            // Raised through the dispatcher because the method may continue off the UI thread
            // after an await.
            await _container.Resolve<IDispatcherThreadService>().InvokeAsync(() => OnPropertyChanged(nameof(AdvanceItemsText)));
            await _container.Resolve<IDispatcherThreadService>().InvokeAsync(() => OnPropertyChanged(nameof(RoomTypesText)));
        }

        internal ReservationDTO Reservation
        {
            get { return _reservation; }
        }

        public string LocationName
        {
            // Empty for reservation types that set no location names.
            get { return locatonNames ?? string.Empty; }
        }

        public string TitularName
        {
            get { return _reservation.TitularName; }
        }

        public DateTime FromDate
        {
            get { return _reservation.FromDate; }
        }

        public DateTime ToDate
        {
            get { return _reservation.ToDate; }
        }

        public int RoomsNumber
        {
            get { return _reservation.RoomsNumber; }
        }

        public byte[] Image
        {
            get
            {
                // While no image is loaded, each read starts a new load and returns a fresh
                // one-byte array as a placeholder.
                if (image == null)
                {
                    InitializeImageProperty().ConfigureAwait(false);
                    return new byte[1];
                }

                return image;
            }
        }

        public string RoomTypesText { get { return roomTypesText; } }

        public string AdvanceItemsText { get {  return advancesText; } }

        /// <summary>
        /// Counts calendar days and ignores time of day: day 10 at 22:00 to day 12 at 08:00 gives
        /// 2.
        /// </summary>
        public int NightsNumber { get { return (ToDate.Date - FromDate.Date).Days; } }

        public string ExternalReservationNumber
        {
            get
            {
                // HotelRunner reservations show the revision number. Other types show the OTA
                // booking id, or the booking id as text when that is null.
                return _reservation.Type == OnlineReservationType.HotelRunner ? _reservation.Booking.RevisionNumber : _reservation?.Booking?.BsOtaBookingId ?? _reservation?.Booking?.BookingId.ToString();
            }
        }

        private async Task InitializeImageProperty()
        {
            switch (_reservation.Type)
            {
                case OnlineReservationType.Quendoo:
                    // The image is looked up by the booking's OTA code.
                    image = await _container.Resolve<IQuendooImagesService>().GetImageByCode(_reservation.Booking.BsOtaCode);
                    break;

                case OnlineReservationType.HotelRunner:
                    image = _container.Resolve<IHotelRunnerService>().GetIconImage();
                    break;
            }

            // Raised only when an image was obtained, so the getter is not asked to load it again
            // in a loop.
            if (image != null)
            {
                await _container.Resolve<IDispatcherThreadService>().InvokeAsync(() => OnPropertyChanged(nameof(Image)));
            }
        }

        private void SetQuendooLocationNames()
        {
            List<ILocation> locations = new List<ILocation>();

            foreach (var roomType in GetNeededTypes())
            {
                locations.Add(GetLocationByRoomTypeId(_reservation?.Location?.ApiKey, (int)roomType.Identifier));
            }

            // One name per distinct location, joined with newlines, with any leading or trailing
            // newline trimmed.
            locatonNames = string.Join("\n", locations.Select(l => l.Name).Distinct()).TrimStart('\n').TrimEnd('\n');
        }

        private IEnumerable<IRoomExtendedType> GetNeededTypes()
        {
            // Uses the same item filter as the room-type counting, so names and counts cover the
            // same types.
            var rooms = _reservation.Booking.BookingItems.Where(p => p.Quantity != 0).Select(p => p.RoomExtendedTypeIdentifier).Where(p => p.HasValue).Select(p => (int)p.GetValueOrDefault());
            // Loads every room type and keeps those whose identifier appears in the booking;
            // Distinct depends on how the room-type objects compare.
            var roomExtendedTypes = _container.Resolve<IRoomExtendedTypeDatabaseService>().GetAllRooms().Where(p => rooms.Contains((int)p.Identifier));
            return roomExtendedTypes.Distinct();

        }

        private ILocation GetLocationByRoomTypeId(string apiKey, int roomTypeId)
        {
            ILocationsDatabaseService locationsDatabaseService = _container.Resolve<ILocationsDatabaseService>();
            IEnumerable<ILocation> allLocations = locationsDatabaseService.GetAllActiveByUser();

            // Only active locations available to the user whose API key matches the reservation's
            // location are candidates.
            var locationIds = allLocations.Where(l => l.ApiKey == apiKey).Select(l => l.LocationId);
            var relatedRoomTypes = _container.Resolve<ILocationsDatabaseService>().GetLocationIdsByRoomType(roomTypeId).Where(l => l.HasValue).Select(l => l.Value);

            // Picks the first location linked to the room type that is also a candidate. If none
            // matches, FirstOrDefault passes 0. That id is mapped to its main object id, and the
            // location is then loaded by that id.
            return locationsDatabaseService.GetLocationById(locationsDatabaseService.GetLocationMainObjId(relatedRoomTypes.FirstOrDefault(l => locationIds.Contains(l))));
        }

        private void GetHotelRunnerLocationNames()
        {
            List<ILocation> locations = new List<ILocation>();

            foreach (var roomType in GetNeededTypes())
            {
                locations.Add(GetLocationByHRIdAndRoomTypeId(_reservation?.Location?.HRId, (int)roomType.Identifier));
            }

            locatonNames = string.Join("\n", locations.Select(l => l.Name).Distinct()).TrimStart('\n').TrimEnd('\n');
        }

        private ILocation GetLocationByHRIdAndRoomTypeId(string id, int roomTypeId)
        {
            ILocationsDatabaseService locationsDatabaseService = _container.Resolve<ILocationsDatabaseService>();
            IEnumerable<ILocation> allLocations = locationsDatabaseService.GetAllActiveByUser();

            // Same lookup as GetLocationByRoomTypeId, but candidate locations are matched by HRId
            // instead of API key.
            var locationIds = allLocations.Where(l => l.HRId == id).Select(l => l.LocationId);
            var relatedRoomTypes = _container.Resolve<ILocationsDatabaseService>().GetLocationIdsByRoomType(roomTypeId).Where(l => l.HasValue).Select(l => l.Value);

            return locationsDatabaseService.GetLocationById(locationsDatabaseService.GetLocationMainObjId(relatedRoomTypes.FirstOrDefault(l => locationIds.Contains(l))));
        }
    }
}
