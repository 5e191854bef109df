/*
 * Splits a booking's paid payment plans across VAT groups, so each paid amount is tagged with the
 * group it pays for. The public method compares what is owed with what is paid. If more was paid
 * than is owed, it tags every paid plan with the tourism group. Otherwise it fills the per-group
 * owed amounts from GetAmountsByVatGroups, in order, from a queue of plan copies, and
 * GetFromPaymentPlan builds each result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers
{
	public class PaymentPlansCalculatorService : IPaymentPlansCalculatorService
	{
		private readonly IUnityContainer _container;
		public PaymentPlansCalculatorService(IUnityContainer container)
		{
			this._container = container;
		}

		public async Task<IEnumerable<IExtendedPaymentPlan>> GetExtendedPaymentPlansSeparatedByBookingVatGroupAmounts(IBooking booking)
		{
			if (booking == null)
			{
				return null;
			}

			// The owed total is the booking item amounts plus the prices of non-inclusive
			// services; inclusive services are left out, as in GetAmountsByVatGroups.
			var bookingItemsAmountSum = booking.BookingItems.Sum(p => p.Amount) + booking.BookingItems.SelectMany(bi => bi.Services).Where(s => !s.IsInclusive).Sum(s => s.Price);
			var paymentPlansPayedAmountSum = booking.PaymentPlans.Where(p => p.PaidDate.HasValue).Sum(p => p.Amount);
			// Only plans with a paid date count. When they exceed the owed total, no split is
			// made, and each paid plan keeps its full amount under the tourism group as a lazily
			// evaluated query.
			if (bookingItemsAmountSum < paymentPlansPayedAmountSum)
			{
				var defaultTourismVatGroup = this._container.Resolve<IVatGroupsDatabaseService>().GetVatGroupForTourismPurpoces();
				return booking.PaymentPlans
					.Where(p => p.PaidDate.HasValue)
					.Select(p => this.GetFromPaymentPlan(defaultTourismVatGroup, p));
			}

			var amountsByVatGroups = await this.GetAmountsByVatGroups(booking);
			var vatGroups = await this._container.Resolve<IVatGroupsDatabaseService>().GetAllActiveVatGroupsAsync(null);
			var list = new List<IExtendedPaymentPlan>();
			var paymentPlans = new List<IPaymentPlan>(booking.PaymentPlans.Where(p => p.PaidDate.HasValue));

			// The paid plans are copied field by field into resolved IPaymentPlan objects before
			// queuing, because the loop reduces the Amount of the queued objects when it splits
			// them.
			var queue = new Queue<IPaymentPlan>();
			foreach (var pp in paymentPlans)
			{
				var paymentPlan = this._container.Resolve<IPaymentPlan>();
				paymentPlan.Amount = pp.Amount;
				paymentPlan.Currency = pp.Currency;
				paymentPlan.DueDate = pp.DueDate;
				paymentPlan.PaidDate = pp.PaidDate;
				paymentPlan.PaymentId = pp.PaymentId;
				paymentPlan.PaymentMethodId = pp.PaymentMethodId;
				paymentPlan.PaymentMethodType = pp.PaymentMethodType;
				paymentPlan.Position = pp.Position;
				queue.Enqueue(paymentPlan);
			}

			// Each pass takes the first group with a non-zero remainder. A plan that fits is
			// tagged whole and the remainder shrinks. A larger plan yields an entry for the
			// remainder, goes back to the end of the queue with the rest, and the group drops to
			// zero. For example, groups tourism 100 and food 30 with plans 80 and 40 give tourism
			// 80, tourism 20, then food 20. A plan dequeued after every group reaches zero adds
			// nothing.
			while (queue.Count != 0)
			{
				var paymentPlan = queue.Dequeue();
				var amountByVatGroup = amountsByVatGroups.FirstOrDefault(p => p.Amount != 0.0m);
				if (amountByVatGroup != null)
				{
					if (paymentPlan.Amount <= amountByVatGroup.Amount)
					{
						// VatGroup is null when the group id is not among the active VAT groups.
						var extendedPaymentPlan = this.GetFromPaymentPlan(
							vatGroups.FirstOrDefault(p => p.VatGroupId == amountByVatGroup.VatGroupId),
							paymentPlan);
						list.Add(extendedPaymentPlan);
						amountByVatGroup.Amount -= paymentPlan.Amount;
					}
					else
					{
						var extendedPaymentPlan = this.GetFromPaymentPlan(
							vatGroups.FirstOrDefault(p => p.VatGroupId == amountByVatGroup.VatGroupId),
							paymentPlan, amountByVatGroup.Amount);
						list.Add(extendedPaymentPlan);
						paymentPlan.Amount -= extendedPaymentPlan.Amount;
						queue.Enqueue(paymentPlan);
						amountByVatGroup.Amount = 0.0m;
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Every booking item amount goes to the tourism group. Each non-inclusive service price
		/// goes to the VAT group of its service record, and services whose record is not found are
		/// skipped, so this sum can fall below the total checked above. The list order, with
		/// tourism first when there are items, sets the fill order.
		/// </summary>
		private async Task<IEnumerable<IAmountByVatGroup>> GetAmountsByVatGroups(IBooking booking)
		{
			var amounts = new List<IAmountByVatGroup>();
			var dbService = this._container.Resolve<IServiceAndItemsDatabaseService>();
			var defaultTourismVatGroup = this._container.Resolve<IVatGroupsDatabaseService>().GetVatGroupForTourismPurpoces();
			foreach (var bookingItem in booking.BookingItems)
			{
				if (amounts.Any(p => p.VatGroupId == defaultTourismVatGroup.VatGroupId))
				{
					amounts.FirstOrDefault(p => p.VatGroupId == defaultTourismVatGroup.VatGroupId).Amount += bookingItem.Amount;
				}
				else
				{
					var amountByVatGroup = this._container.Resolve<IAmountByVatGroup>();
					amountByVatGroup.VatGroupId = defaultTourismVatGroup.VatGroupId;
					amountByVatGroup.Amount += bookingItem.Amount;
					amounts.Add(amountByVatGroup);
				}

				foreach (var service in bookingItem.Services.Where(s => !s.IsInclusive))
				{
					var ctxService = await dbService.GetByIdAsync(service.ServiceAndItemId.Value);
					if (ctxService != null)
					{
						if (amounts.Any(p => p.VatGroupId == ctxService.VatGroup.VatGroupId))
						{
							amounts.FirstOrDefault(p => p.VatGroupId == ctxService.VatGroup.VatGroupId).Amount += service.Price;
						}
						else
						{
							var amountByVatGroup = this._container.Resolve<IAmountByVatGroup>();
							amountByVatGroup.VatGroupId = ctxService.VatGroup.VatGroupId;
							amountByVatGroup.Amount += service.Price;
							amounts.Add(amountByVatGroup);
						}
					}
				}
			}

			return amounts;
		}

		/// <summary>
		/// When amount is given, it replaces the plan's amount for a split portion; every other
		/// field is copied.
		/// </summary>
		private IExtendedPaymentPlan GetFromPaymentPlan(IVatGroup vatGroup, IPaymentPlan paymentPlan, decimal? amount = null)
		{
			return new ExtendedPaymentPlanDTO
			{
				VatGroup = vatGroup,
				Amount = amount ?? paymentPlan.Amount,
				Currency = paymentPlan.Currency,
				DueDate = paymentPlan.DueDate,
				PaidDate = paymentPlan.PaidDate,
				PaymentId = paymentPlan.PaymentId,
				PaymentMethodId = paymentPlan.PaymentMethodId,
				PaymentMethodType = paymentPlan.PaymentMethodType,
				Position = paymentPlan.Position
			};
		}
	}
}
