using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers
{
	/// <summary>
	/// A class that is used in the UpdateBooking method in the communications 
	/// services that holds the operations that were originally created 
	/// for a specific booking, don't exist anymore and so must be deleted from the tables.
	/// </summary>
	public class WrappedBookingDTO : BookingDTO
	{
		/// <summary>
		/// Copies each field of the given booking one by one, so a property added to BookingDTO
		/// stays unset here until it is also copied. The collections are assigned by reference, so
		/// they are shared with the source booking. Operations holds the operations that were
		/// created for this booking earlier and now have to be deleted from the tables.
		/// </summary>
		public WrappedBookingDTO(BookingDTO bookingDTO, IEnumerable<IOperation> operations)
		{
			this.RevisionId = bookingDTO.RevisionId;
			this.RevisionNumber = bookingDTO.RevisionNumber;
			this.BookingId = bookingDTO.BookingId;
			this.ExternalLocationId = bookingDTO.ExternalLocationId;
			this.LocationMainId = bookingDTO.LocationMainId;
			this.BookingPlatformName = bookingDTO.BookingPlatformName;
			this.BookingModuleId = bookingDTO.BookingModuleId;
			this.BsOtaCode = bookingDTO.BsOtaCode;
			this.BsOtaBookingId = bookingDTO.BsOtaBookingId;
			this.Status = bookingDTO.Status;
			this.PaymentStatus = bookingDTO.PaymentStatus;
			this.CheckinDate = bookingDTO.CheckinDate;
			this.CheckoutDate = bookingDTO.CheckoutDate;
			this.TotalAmount = bookingDTO.TotalAmount;
			this.Currency = bookingDTO.Currency;
			this.CreatedDateTime = bookingDTO.CreatedDateTime;
			this.AdminNotes = bookingDTO.AdminNotes;
			this.AdditionalNotes = bookingDTO.AdditionalNotes;
			this.Client = bookingDTO.Client;
			this.BookingItems = bookingDTO.BookingItems;
			this.PaymentPlans = bookingDTO.PaymentPlans;
			this.Locations = bookingDTO.Locations;
			this.Type = bookingDTO.Type;
			this.LastModifiedDate = bookingDTO.LastModifiedDate;
			this.Operations = operations;
		}

		/// <summary>
		/// Gets or sets the enumerable of the operations created for a booking.
		/// </summary>
		public IEnumerable<IOperation> Operations { get; set; }
	}
}
