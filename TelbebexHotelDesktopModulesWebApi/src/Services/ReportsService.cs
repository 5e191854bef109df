using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Services
{
    /// <summary>
    /// Service to get data for reports
    /// </summary>
    public class ReportsService : IReportsService
    {
        private IUnityContainer _container;
        private readonly IRoomsService _roomsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportsService"/> class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="roomsService">The rooms service.</param>
        public ReportsService(IUnityContainer container, IRoomsService roomsService)
        {
            _container = container;
            _roomsService = roomsService;
        }

        /// <summary>
        /// Retrieves a collection of payment data for a specified period from the database.
        /// </summary>
        /// <param name="fromDate">The start date of the period.</param>
        /// <param name="toDate">The end date of the period.</param>
        /// <returns>A task containing a list of <see cref="PaymentsData"/> objects, each representing a payment category with its amount.</returns>
        public async Task<List<PaymentsData>> GetPaymentsByPeriod(DateTime fromDate, DateTime toDate)
        {
            // All amounts are tagged with the default currency's id; no conversion is done here,
            // so the totals assume every payment is already in that currency.
            var defaultCurrency = await _container.Resolve<ICurrencyDatabaseService>().GetDefaultCurrencyAsync();
            var prepayments = await _container.Resolve<IPrepaymentDatabaseService>().GetAllPrepaymentsByPeriod(fromDate, toDate);
            // Operation payments of type Prepayment are excluded because prepayments are read
            // separately; keeping both would count the same money twice.
            var operationPayments = (await _container.Resolve<IOperationPaymentDatabaseService>().GetAllOperationPaymentsByPeriod(fromDate, toDate))
                .Where(p => p.PaymentType != PaymentType.Other && p.PaymentType != PaymentType.Refund)
                .Where(p => p.Type != PaymentTypeType.Prepayment)
                .ToList()
                .Select(p => new Tuple<PaymentTypeType, decimal>(p.Type, p.Amount))
                .ToList();
            // Prepayments are grouped by the payment type of their payment document, so they merge
            // into the same categories as operation payments.
            operationPayments.AddRange(prepayments.Select(p => new Tuple<PaymentTypeType, decimal>(p.PaymentDocument.PaymentType, p.Amount)));

            // One entry per payment category; a category with no payments gets no entry at all,
            // and an empty period returns an empty list.
            return operationPayments.GroupBy(p => p.Item1)
                .Select(p => new PaymentsData()
                {
                    CurrencyId = defaultCurrency.CurrencyId,
                    CategoryTypeIdentifier = (int)p.Key,
                    Amount = Math.Round(p.Sum(pint => pint.Item2), 2)
                })
                .ToList();

        }

        /// <summary>
        /// Initializes the occupied rooms data collection for a specified date range.
        /// Populates the provided busyness reports with the occupancy data for each date in the range.
        /// </summary>
        /// <param name="fromDate">The start date of the range.</param>
        /// <param name="toDate">The end date of the range.</param>
        /// <param name="busynessReports">The list of busyness reports to populate.</param>
        public async Task InitializeOccupiedRoomsDataCollection(DateTime fromDate, DateTime toDate, List<BusynessReportModel> busynessReports)
        {
            // Both ends are inclusive: from the 1st to the 3rd gives 3 days. A toDate earlier than
            // fromDate gives zero or a negative count, and a negative count makes Enumerable.Range
            // throw.
            int differenceInDays = (toDate - fromDate).Days + 1;

            List<DateTime> dates = Enumerable.Range(0, differenceInDays)
                .Select(offset => fromDate.AddDays(offset))
                .ToList();

            var roomsService = _container.Resolve<IRoomsDatabaseService>();
            var roomsCount = await Task.Run(() => roomsService.GetAllRooms().Count());

            var operations = await _container.Resolve<IOperationsDatabaseService>().GetAllOperationsAsync(fromDate, toDate, CancellationToken.None);

            // Cache for operations grouped by date
            var operationsByDate = new Dictionary<DateTime, List<IOperation>>();
                foreach (var operation in operations)
                {
                    // The stay is cut at the report's last day so nights past the range are never
                    // bucketed.
                    DateTime effectiveToDate = operation.ToDate.Date > toDate.Date ? toDate.Date : operation.ToDate.Date;

                    for (DateTime operationDate = operation.FromDate.Date; operationDate <= effectiveToDate; operationDate = operationDate.AddDays(1))
                    {
                        // This keeps days before fromDate out of the buckets. The check compares
                        // against fromDate as given, so a fromDate with a time part would drop its
                        // own first day.
                        if (operationDate >= fromDate && operationDate <= toDate)
                        {
                            if (!operationsByDate.ContainsKey(operationDate))
                            {
                                operationsByDate[operationDate] = new List<IOperation>();
                            }
                            operationsByDate[operationDate].Add(operation);
                        }
                    }
                }

                List<BusynessReportModel> busynessReportModels = new List<BusynessReportModel>();

                // Every day in the range gets one report, including days no operation touches.
                ProcessDateData(dates, roomsCount, operationsByDate, busynessReportModels);

                busynessReports.AddRange(busynessReportModels);
            }

        private void ProcessDateData(List<DateTime> dates, int roomsCount, Dictionary<DateTime, List<IOperation>> operationsByDate, List<BusynessReportModel> busynessReports)
        {
            foreach (var date in dates)
            {
                // A day without operations has every room available.
                if (!operationsByDate.TryGetValue(date, out var operations))
                {
                    busynessReports.Add(new BusynessReportModel()
                    {
                        Date = date,
                        AvailableCount = roomsCount,
                        OccupiedCount = 0,
                        BlockedCount = 0
                    });
                    continue;
                }

                // Filter the operations based on your criteria for blocked and occupied
                var blockedCount = operations.OfType<IBlockingOperation>()
                    .Count(p => p.ToDate.Date != date.Date && p.State.Identifier != (int)OperationStateType.CheckedOut);

                // A blocking operation in one of these states is counted as both blocked and
                // occupied, and can drive AvailableCount below zero.
                var occupiedCount = operations.Count(p => p.ToDate.Date != date.Date && (p.State.Identifier == (int)OperationStateType.Attached || p.State.Identifier == (int)OperationStateType.CheckedIn || p.State.Identifier == (int)OperationStateType.ConfirmedReservation));

                // Example: 20 rooms, 3 blocked and 5 occupied leave 12 available.
                var availableCount = roomsCount - (blockedCount + occupiedCount);

                busynessReports.Add(new BusynessReportModel()
                {
                    Date = date,
                    AvailableCount = availableCount,
                    OccupiedCount = occupiedCount,
                    BlockedCount = blockedCount
                });
            }
        }
    }
}
