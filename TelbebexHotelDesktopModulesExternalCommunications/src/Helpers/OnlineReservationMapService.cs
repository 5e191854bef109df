/*
 * Builds a mobile reservation for a room from booking options, resolving the DTO, the operations
 * service and the child models from a Unity container. It first awaits the operations of the
 * booking revision to get the first operation's id. It then copies dates, guests, prices,
 * references, services and advances from the options, and adds a child model for each customer
 * marked as a child.
 */
using Telbebex.Hotel.Core.Interfaces;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers
{
	public class OnlineReservationMapService : IOnlineReservationMapService
	{
		private readonly IUnityContainer _container;

		public OnlineReservationMapService(IUnityContainer container)
		{
			this._container = container;
		}

		/// <summary>
		/// options.BookingId, TotalAmount, Pricelist.MainObjectId and each child's Age are read
		/// with .Value, so they must be set.
		/// </summary>
		public async Task<IMobileReservationDTO> MapBookingToMobileReservationDto(IInitializeOperationOptionsExtended options, IRoom room, IBooking bookingId)
		{
			var opService = this._container.Resolve<IOperationsDatabaseService>();
			var operations = await opService.GetOperationsForRevision(options.BookingId.Value, options.RevisionId);
			var mobileResDTO = this._container.Resolve<IMobileReservationDTO>();
			mobileResDTO.OperationItemId = room.MainObjectId;
			mobileResDTO.FromDate = options.FromDate;
			mobileResDTO.ToDate = options.ToDate;
			// Adults are the customers not marked as children; three customers with one child give
			// 2.
			mobileResDTO.AdultsCount = options.Customers.Count(c => !c.IsChild);
			mobileResDTO.CustomerName = options.Titular.Name;
			mobileResDTO.Price = options.TotalAmount.Value;
			mobileResDTO.PricelistId = options.Pricelist.MainObjectId.Value;
			mobileResDTO.PackageId = options.Package?.MainObjectId ?? 0;
			mobileResDTO.AdditionalInfo = options.AdditionalInfo;
			mobileResDTO.Reference = options.Reference;
			// Falls back to 0 when the revision has no operations or the lookup returns null.
			mobileResDTO.OperationId = operations?.FirstOrDefault()?.MainObjectId ?? 0;
			mobileResDTO.Booking = bookingId;
			mobileResDTO.Children = new List<IChildModel>();
			mobileResDTO.Services = options.Services;
			mobileResDTO.Advances = options.Advances;

			foreach (var child in options.Customers.Where(c => c.IsChild))
			{
				var childModel = this._container.Resolve<IChildModel>();
				childModel.Age = child.Age.Value;
				childModel.Id = child.MainObjectId;
				childModel.Name = child.Name;
				mobileResDTO.Children.Add(childModel);
			}

			return mobileResDTO;
		}
	}
}
