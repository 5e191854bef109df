using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using System;
using System.Linq;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers
{
	/// <summary>
	/// A helper service for converting statuses recieved in JSON format to Operation State Types.
	/// </summary>
    public class StatusConverter : IStatusConverter
    {
		/// <summary>
		/// Converts the string status from JSON to named Operation State Type.
		/// </summary>
        public OperationStateType GetRevisionStatus(string status)
        {
			// Matching is case-sensitive, so statuses outside these exact uppercase values map to
			// Undefined, the same as "REQUESTED".
			switch (status)
			{
				case "CREATED":
				case "APPROVED":
					return OperationStateType.ConfirmedReservation;
				case "REQUESTED":
					return OperationStateType.Undefined;
				case "CHECKIN":
					return OperationStateType.CheckedIn;
				case "CHECKOUT":
					return OperationStateType.CheckedOut;
				case "CANCELLED":
					return OperationStateType.Deleted;
				default:
					return OperationStateType.Undefined;
			}
		}

		/// <summary>
		/// Uses lowercase channel statuses where "canceled" has a single l; anything not listed
		/// maps to Undefined.
		/// </summary>
		public OperationStateType GetHRRevisionStatus(string status)
        {
			switch (status)
			{
				case "reserved":
				case "confirmed":
					return OperationStateType.ConfirmedReservation;
				case "canceled":
					return OperationStateType.Deleted;
				default:
					return OperationStateType.Undefined;
			}
		}

    }
}
