/*
 * Serves read-only HTTP GET endpoints that load hotel operations by date range, by room, or by a
 * single operation id, and shape them into output models. Each endpoint checks its parameters,
 * queries the injected operations database service, and hands the returned entities to a private
 * mapper. The date-range endpoints pass only the date part of each bound to the service. The
 * scheduler endpoint projects operations into anonymous objects whose night counts come from a
 * DefaultNightsStrategy, while the v1 scheduler returns the service result unchanged. The bill and
 * package endpoints look up one operation and total or group its current accounts and details.
 */
using Telbebex.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Helpers;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models.OperationOutputModels;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    /// <summary>
    /// Every route below sits under this prefix, so the first endpoint answers on
    /// api/operations/fromDate=...&amp;toDate=....
    /// </summary>
    [RoutePrefix("api")]
    public class OperationsController : ApiController
    {
        /// <summary>
        /// Set once in the constructor and used by every endpoint; it is the controller's only
        /// state.
        /// </summary>
        private readonly IOperationsDatabaseService _operationsDatabaseService;

        public OperationsController(IOperationsDatabaseService operationsDatabaseService)
        {
            _operationsDatabaseService = operationsDatabaseService;
        }

        /// <summary>
        /// Both dates are bound from path segments, and the result is a list of OperationModel
        /// built by GetOperationModels.
        /// </summary>
        [HttpGet, Route("operations/fromDate={fromDate}&toDate={toDate}")]
        public async Task<IHttpActionResult> GetOperations(DateTime fromDate, DateTime toDate)
        {
            // The check compares full DateTime values before any truncation, so a fromDate of
            // 10:00 with a toDate of 09:00 on the same day is rejected even though both would
            // truncate to the same date.
            if (fromDate > toDate)
            {
                return BadRequest($"Invalid dates: fromDate: {fromDate} > toDate: {toDate}");
            }

            // Only the date part is sent to the query, so times in the request have no effect on
            // which operations come back; CancellationToken.None means an aborted request does not
            // cancel the query.
            var operations = await _operationsDatabaseService.GetAllOperationsAsync(fromDate.Date, toDate.Date, CancellationToken.None);
            // A null result from the service gives 200 with an empty list, not an error.
            if (operations == null) return Ok(new List<OperationModel>());

            var operationModels = GetOperationModels(operations);
            return Ok(operationModels?.ToList());
        }

        [HttpGet, Route("operations/fromDate={fromDate}&toDate={toDate}/scheduler")]
        public async Task<IHttpActionResult> GetOperationScheduler(DateTime fromDate, DateTime toDate)
        {
            if (fromDate > toDate)
            {
                return BadRequest($"Invalid dates: fromDate: {fromDate} > toDate: {toDate}");
            }

            var operations = await _operationsDatabaseService.GetAllOperationsAsync(fromDate.Date, toDate.Date, CancellationToken.None);
            // Unlike the list endpoint, a null result here is answered with 400 and a message
            // naming the dates.
            if (operations == null) return BadRequest($"No operations for dates: {fromDate} - {toDate}");

            // The anonymous objects are typed dynamic only so they can be passed to Ok; they are
            // serialised under the property names chosen in the private GetOperations.
            dynamic schedulerList = GetOperations(operations, new DefaultNightsStrategy());
            return Ok(schedulerList);
        }

        /// <summary>
        /// This endpoint has no null check or mapping, so whatever GetSchedulerOperationsAsync
        /// returns, null included, is sent back as Ok.
        /// </summary>
        [HttpGet, Route("v1/operations/fromDate={fromDate}&toDate={toDate}/scheduler")]
        public async Task<IHttpActionResult> GetOperationSchedulerV1(DateTime fromDate, DateTime toDate)
        {
            if (fromDate > toDate)
            {
                return BadRequest($"Invalid dates: fromDate: {fromDate} > toDate: {toDate}");
            }

            var operations = await _operationsDatabaseService.GetSchedulerOperationsAsync(fromDate.Date, toDate.Date, CancellationToken.None);
            return Ok(operations);
        }

        [HttpGet, Route("operations/roomId={roomId}&fromDate={fromDate}&toDate={toDate}")]
        public async Task<IHttpActionResult> GetOperations(int roomId, DateTime fromDate, DateTime toDate)
        {
            if (fromDate > toDate)
            {
                return BadRequest($"Invalid dates: fromDate: {fromDate} > toDate: {toDate}");
            }

            // Zero is rejected with an empty 400; negative room ids are not rejected and go on to
            // the query and filter.
            if (roomId == 0) return BadRequest();

            var operations = await _operationsDatabaseService.GetAllOperationsAsync(fromDate.Date, toDate.Date, CancellationToken.None);
            if (operations == null) return Ok(new List<OperationModel>());

            // The filter runs in memory after loading the whole date range. It expects every
            // operation's OperationItem to be an IRoom, because the as cast yields null otherwise
            // and reading MainObjectId would then throw.
            operations = operations.Where(p => (p.OperationItem as IRoom).MainObjectId == roomId);
            var operationModels = GetOperationModels(operations);
            return Ok(operationModels);
        }

        [HttpGet, Route("operations/{operationId}/bill")]
        public async Task<IHttpActionResult> GetOperationBill(int operationId)
        {
            #region Validate Parameters

            // Zero and negative ids are rejected before any database lookup is made.
            if (operationId <= 0)
            {
                return BadRequest($"Invalid operationId : {operationId}");
            }

            var ctxOperation = await _operationsDatabaseService.FindAsync(operationId);
            // An unknown id is reported as 400 rather than 404.
            if (ctxOperation == null) return BadRequest("Invalid operation Id");

            #endregion Validate Parameters

            var operationModel = GenerateOperationBillModelByOperation(ctxOperation);
            return Ok(operationModel);
        }

        [HttpGet, Route("operations/{operationId}/package")]
        public async Task<IHttpActionResult> GetPackageDetails(int operationId)
        {
            #region  Validate Parameters

            if (operationId <= 0)
            {
                return BadRequest($"Invalid OperationId : {operationId}");
            }
            // This performs the same lookup and validation as the bill endpoint, and only the
            // mapping that follows differs.
            var ctxOperation = await _operationsDatabaseService.FindAsync(operationId);
            if (ctxOperation == null) return BadRequest("Invalid operation Id");

            #endregion Validate Parameters

            var operationWithPackageModel = GenerateOperationWithPackageModelByOperation(ctxOperation);
            return Ok(operationWithPackageModel);
        }

        #region Private methods

        /// <summary>
        /// Builds the package view from the operation's current accounts that carry a package. When
        /// no such account exists, the Any check skips the block, so PackageModels is left at
        /// whatever default OperationWithPackageModel gives it.
        /// </summary>
        private OperationWithPackageModel GenerateOperationWithPackageModelByOperation(IOperation ctxOperation)
        {
            OperationWithPackageModel operationWithPackageModel = new OperationWithPackageModel();
            operationWithPackageModel.OperationId = ctxOperation.MainObjectId;
            operationWithPackageModel.Number = ctxOperation.Number;
            if (ctxOperation.Accounts.Any(a => a.Package != null && a.Status.Identifier == (int)StatusCodeId.Current))
            {
                var packageModel = new List<OperationPackageModel>();
                foreach (var ctxOperationAccount in ctxOperation.Accounts.Where(a => a.Package != null && a.Status.Identifier == (int)StatusCodeId.Current))
                {
                    var operationGuestBaseModel = new OperationGuestBaseModel
                    {
                        CustomerId = ctxOperationAccount.Customer.MainObjectId,
                        Name = ctxOperationAccount.Customer.Name
                    };

                    var operationPackageModel = new OperationPackageModel
                    {
                        OperationPackageId = ctxOperationAccount.Package.PackageId,
                        Name = ctxOperationAccount.Package.Name,
                        OperationAccountId = ctxOperationAccount.MainObjectId,
                        OperationGuestBaseModel = operationGuestBaseModel
                    };

                    var operationPackageDetailModels = new List<OperationPackageDetailModel>();
                    // A detail is kept only if it is current, came from the package, and its
                    // service item has no RoomTypeSchema, so room-type items are left out of the
                    // package details.
                    foreach (var ctxOperationDetail in ctxOperationAccount.AccountDetails.Where(a => a.Status.Identifier == (int)StatusCodeId.Current && a.IsFromPackage && (a.OperationItem.ServiceAndItem.RoomTypeSchema == null)))
                    {
                        var operationPackageDetailModel = GenerateOperationPackageDetailModelByOperationAccountDetail(ctxOperationDetail);
                        operationPackageDetailModels.Add(operationPackageDetailModel);
                    }
                    operationPackageModel.Details = operationPackageDetailModels;
                    packageModel.Add(operationPackageModel);
                }
                operationWithPackageModel.PackageModels = packageModel;
            }
            return operationWithPackageModel;
        }

        /// <summary>
        /// Maps one account detail. Amount takes the base Price, so a CustomPrice on the detail is
        /// not reflected here.
        /// </summary>
        private OperationPackageDetailModel GenerateOperationPackageDetailModelByOperationAccountDetail(IOperationAccountDetail operationAccountDetail)
        {
            return new OperationPackageDetailModel
            {
                OperationPackageDetailId = operationAccountDetail.MainObjectId,
                ServiceId = operationAccountDetail.OperationItem.ServiceAndItem.ServiceAndItemId,
                Name = operationAccountDetail.OperationItem.ServiceAndItem.Description,
                NameInForeignLanguage = operationAccountDetail.OperationItem.ServiceAndItem.NameInForeignLanguage,
                Date = operationAccountDetail.Date,
                Amount = operationAccountDetail.Price
            };
        }

        /// <summary>
        /// Builds the bill totals. Titular and Accounts are used here without being created, so
        /// OperationBillModel must create them itself.
        /// </summary>
        private OperationBillModel GenerateOperationBillModelByOperation(IOperation ctxOperation)
        {
            var operationBillModel = new OperationBillModel();
            operationBillModel.OperationId = ctxOperation.MainObjectId;
            operationBillModel.Number = ctxOperation.Number;

            // The titular is the customer of the first Room-type account, whatever that account's
            // status. Without such an account, CustomerId becomes 0 and Name becomes null.
            var titular = ctxOperation.Accounts.FirstOrDefault(p => p.OperationAccountType == OperationAccountType.Room)?.Customer;
            operationBillModel.Titular.CustomerId = titular?.MainObjectId ?? 0;
            operationBillModel.Titular.Name = titular?.Name;

            // Only accounts with the Current status get an entry, so cancelled or other
            // non-current accounts are absent from the bill.
            foreach (var ctxOperationAccount in ctxOperation.Accounts.Where(p => p.Status.Identifier == (int)StatusCodeId.Current))
            {
                var operationAccountModel = new OperationAccountModel { AccountId = ctxOperationAccount.MainObjectId };
                operationAccountModel.AccountType = (int)ctxOperationAccount.OperationAccountType;
                operationAccountModel.AccountTitular.CustomerId = ctxOperationAccount.Customer.MainObjectId;
                operationAccountModel.AccountTitular.Name = ctxOperationAccount.Customer.Name;
                // Each current detail without a prepayment adds (CustomPrice ?? Price) * Quantity
                // + (PriceRulesAmount ?? 0). For example, Price 100, no CustomPrice, Quantity 3
                // and PriceRulesAmount -20 add 280.
                operationAccountModel.FullAmount = ctxOperationAccount.AccountDetails.Where(p => p.Status.Identifier == (int)StatusCodeId.Current).Where(p => p.Prepayment == null).Sum(p => (p.CustomPrice ?? p.Price) * p.Quantity + (p.PriceRulesAmount ?? 0.00M));

                #region Формирование оплаты

                // Sums the current, non-void payments on every current detail, prepayment details
                // included. Payments of type HandPrepayment are left out of Paid.
                operationAccountModel.Paid = ctxOperationAccount.AccountDetails.Where(p => p.Status.Identifier == (int)StatusCodeId.Current)
                        .Sum(p => p.Payments.Where(pint => pint.Status.Identifier == (int)StatusCodeId.Current && !pint.IsVoid && pint.PaymentType != PaymentType.HandPrepayment).Sum(pint => pint.Amount));

                #endregion Формирование оплаты

                #region Формирование авансового платежа

                // Details carrying a Prepayment are excluded from FullAmount above, and their
                // Prepayment.Amount is summed here instead.
                operationAccountModel.AdvancePayment = ctxOperationAccount.AccountDetails.Where(p => p.Status.Identifier == (int)StatusCodeId.Current).Where(p => p.Prepayment != null).Sum(p => p.Prepayment.Amount);
                #endregion

                operationBillModel.Accounts.Add(operationAccountModel);
            }

            return operationBillModel;
        }

        /// <summary>
        /// Produces the scheduler shape, and the anonymous property names Number, operationId,
        /// nights, state, Title and Guests become the JSON keys. Nights are delegated to the
        /// supplied strategy per operation.
        /// </summary>
        private object GetOperations(IEnumerable<IOperation> operations, INightsStrategy nightsStrategy)
        {
            if (operations == null)
                return null;

            // Title is the customer of the first current Room account. Guests are the distinct
            // customers of accommodation details, where Distinct uses the customer objects'
            // default equality.
            return operations.Select(p => new
            {
                p.Number,
                operationId = p.MainObjectId,
                nights = nightsStrategy.GetNights(p),
                state = (OperationStateType)p.State.Identifier,
                Title = p.Accounts?.FirstOrDefault(a => a.Status.Identifier == (int)StatusCodeId.Current && a.OperationAccountType == OperationAccountType.Room)?.Customer?.Name,
                Guests = p.OperationDetails?.Where(d => d.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.Accommodation && d.Customer != null)?.Select(c => c.Customer)?.Distinct()?.Select(c => new OperationGuestModel { Name = c?.Name, BirthDate = c?.Birthdate, IsChild = (c?.IsChild ?? false) })
            }).ToList();
        }

        /// <summary>
        /// Produces the typed list model. FromDate and ToDate use CheckinDate and CheckoutDate when
        /// set and otherwise fall back to the operation's FromDate and ToDate, and RoomId relies on
        /// OperationItem being an IRoom.
        /// </summary>
        private IEnumerable<OperationModel> GetOperationModels(IEnumerable<IOperation> operations)
        {
            if (operations == null)
                return null;

            return operations.Select(p =>
                new OperationModel
                {
                    Number = p.Number,
                    OperationId = p.MainObjectId,
                    FromDate = p.CheckinDate ?? p.FromDate,
                    ToDate = p.CheckoutDate ?? p.ToDate,
                    RoomId = (p.OperationItem as IRoom).MainObjectId,
                    State = (OperationStateType)p.State.Identifier,
                    TitularName = p.Accounts?.FirstOrDefault(a => a.Status.Identifier == (int)StatusCodeId.Current && a.OperationAccountType == OperationAccountType.Room)?.Customer?.Name,
                    Guests = p.OperationDetails?.Where(d => d.OperationItem.ServiceAndItem.Identifier == ServiceAndItemsType.Accommodation && d.Customer != null)?.Select(c => c.Customer)?.Distinct()?.Select(c => new OperationGuestModel { Name = c?.Name, BirthDate = c?.Birthdate, IsChild = (c?.IsChild ?? false) })
                }).ToList();
        }

        #endregion Private methods
    }
}
