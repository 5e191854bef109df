/*
 * Exposes an HTTP API for spa bookings: it reports the configured working hours, creates spa
 * operations with their service details, links an existing spa operation to an operation, and
 * lists spa operations for a date range. Creation and linking first gather every validation
 * failure into ModelState and return BadRequest if any were found. Only then do they change data
 * through a database service and save. The working-hours fields are filled by
 * GetTimeConfiguration, which GetWorkTime, ValidateFromTime and ValidateEndTime each call again
 * before reading them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Validation;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Events;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models.InputModels;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models.SpaOperationsModels;
using Telbebex.Prism.Events;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    /// <summary>
    /// Web API controller whose action methods share the injected container, the configuration
    /// service and the spa database service.
    /// </summary>
    public class SpaController : ApiController
    {
        /// <summary>
        /// Source of the three spa configuration values (start hour, end hour, range) that
        /// GetTimeConfiguration reads.
        /// </summary>
        private IConfigurationServiceBase configurationDbService;
        /// <summary>
        /// Used by the attach and list actions. MakeSpaOperation instead resolves its own
        /// ISpaOperationDatabaseService from the container.
        /// </summary>
        private readonly ISpaOperationDatabaseService _spaServices;
        private readonly IUnityContainer _container;
        /// <summary>
        /// The working-hours fields below are written only through the out parameters in
        /// GetTimeConfiguration. They hold nothing meaningful until that method has run and
        /// returned true.
        /// </summary>
        private DateTime fromTime;
        private DateTime toTime;
        private TimeSpan timeRange;
        public SpaController(
            IUnityContainer container,
            IConfigurationServiceBase configurationDbService,
            ISpaOperationDatabaseService spaServices)
        {
            _container = container;
            this.configurationDbService = configurationDbService;
            _spaServices = spaServices;
        }

        /// <summary>
        /// Returns fromTime, toTime, timeRange
        /// </summary>
        [HttpGet]
        [Route("api/spa")]
        public IHttpActionResult GetWorkTime()
        {
            // A missing or unparsable configuration value makes GetTimeConfiguration return false,
            // so the client gets BadRequest instead of hours built from default values.
            if (!this.GetTimeConfiguration())
            {
                return this.BadRequest();
            }

            // Only the time-of-day parts are returned, so the date part that DateTime.TryParse
            // adds to the parsed hours is dropped.
            var workingHours = this.GetModel(this.fromTime, this.toTime, this.timeRange);

            return this.Ok(workingHours);
        }

        [HttpPost]
        [Route("api/spa/operations")]
        public async Task<IHttpActionResult> MakeSpaOperation([FromBody] SpaOperationInputModel spaOperationInputModel)
        {
            // Compares full DateTime values, dates included, so a ToTime on the next day passes
            // here even when its time of day is earlier. ValidateEndTime catches that case later.
            if (spaOperationInputModel.FromTime >= spaOperationInputModel.ToTime)
            {
                return this.BadRequest($"Invalid dates: fromDate: {spaOperationInputModel.FromTime} >= toDate: {spaOperationInputModel.ToTime}");
            }

            if (spaOperationInputModel.CustomerId <= 0)
            {
                return this.BadRequest($"Invalid CustomerId : {spaOperationInputModel.CustomerId}");
            }

            // Runs every field check without stopping at the first failure. The client therefore
            // receives all errors at once, keyed by field name.
            await ValidateSpaOperation(spaOperationInputModel);

            if (!this.ModelState.IsValid)
            {
                return this.BadRequest(this.ModelState);
            }

            // Child services for premises, employees, customers, operations and items are all
            // created from this one service through CreateService. The single SaveChangesAsync
            // call after the loop is the only save step in this method.
            var spaOperationDatabaseService = _container.Resolve<ISpaOperationDatabaseService>();
            var spaOperation = this._container.Resolve<ISpaOperation>();
            // The operation is added before its fields are filled. The same object is then filled
            // in and referenced by each detail.
            spaOperationDatabaseService.AddSpaOperation(spaOperation);

            spaOperation.Date = spaOperationInputModel.Date;
            spaOperation.StartTime = spaOperationInputModel.FromTime.TimeOfDay;
            spaOperation.EndTime = spaOperationInputModel.ToTime.TimeOfDay;
            spaOperation.Premises = await spaOperationDatabaseService.CreateService<IPremisesDatabaseService>()
                .GetPremisesById(spaOperationInputModel.PremisesId);
            spaOperation.Employee = await spaOperationDatabaseService.CreateService<IEmployeesDatabaseService>()
                .GetEmployeeWithThatId(spaOperationInputModel.EmployeeId);
            spaOperation.Customer = spaOperationDatabaseService.CreateService<ICustomersDatabaseService>()
                .GetCustomerByMainObjectId(spaOperationInputModel.CustomerId);
            // A missing amount is stored as zero rather than left empty.
            spaOperation.Amount = spaOperationInputModel.Amount ?? 0.00m;
            spaOperation.Description = spaOperationInputModel.AdditionalInfo;
            // A newly created spa operation always starts in the CheckedIn state.
            spaOperation.State = await spaOperationDatabaseService.CreateService<IOperationsDatabaseService>()
                .GetOperationStateAsync(OperationStateType.CheckedIn);

            // Creates one detail per requested service id. Duplicate ids in the request produce
            // duplicate details, because nothing here removes repeats.
            foreach (var item in spaOperationInputModel.Services)
            {
                var detail = this._container.Resolve<ISpaOperationDetail>();
                detail.SpaOperation = spaOperation;
                spaOperationDatabaseService.CreateService<ISpaOperationDetailDatabaseService>()
                    .AddSpaOperationDetail(detail);
                // Each id was checked by ValidateServices to exist and to be of type Service. Its
                // matching operation item is then looked up from that service-and-item record.
                var serviceAndItem = await spaOperationDatabaseService.CreateService<IServiceAndItemsDatabaseService>()
                    .GetByIdAsync(item);
                detail.OperationItem = await spaOperationDatabaseService.CreateService<IOperationItemsDatabaseService>()
                    .GetOperationItemByServiceAndItem(serviceAndItem);
            }

            await spaOperationDatabaseService.SaveChangesAsync();

            // The event is published only after the save, so subscribers receive the spa operation
            // in its saved form.
            _container.Resolve<IEventAggregator>().GetEvent<SpaOperationsChangedEvent>().Publish(spaOperation);
            return this.Ok(this.GenerateSpaOperationModel(spaOperation));
        }

        /// <summary>
        /// Runs eight checks in a fixed order and records each Critical result under the field's
        /// name. Both premises checks use the key premisesId, so that key can hold two messages.
        /// The availability check runs even when the premises id was already rejected.
        /// </summary>
        private async Task ValidateSpaOperation(SpaOperationInputModel spaOperationInputModel)
        {
            var validationResult = ValidateDate(spaOperationInputModel.Date);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("date", validationResult.Message);
            }

            validationResult = ValidateFromTime(spaOperationInputModel.FromTime);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("fromTime", validationResult.Message);
            }

            validationResult = ValidateEndTime(spaOperationInputModel.ToTime, spaOperationInputModel.FromTime);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("toTime", validationResult.Message);
            }

            validationResult = await ValidatePremises(spaOperationInputModel.PremisesId);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("premisesId", validationResult.Message);
            }

            validationResult = await ValidatePremisesAvailability(spaOperationInputModel.Date,
                spaOperationInputModel.FromTime, spaOperationInputModel.ToTime, spaOperationInputModel.PremisesId);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("premisesId", validationResult.Message);
            }

            validationResult = await ValidateEmployee(spaOperationInputModel.EmployeeId);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("employeeId", validationResult.Message);
            }

            validationResult = await ValidateServices(spaOperationInputModel.Services);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("services", validationResult.Message);
            }

            validationResult = ValidateCustomer(spaOperationInputModel.CustomerId);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("customerId", validationResult.Message);
            }
        }

        /// <summary>
        /// Looks the customer up by MainObjectId, which is the same lookup MakeSpaOperation uses
        /// later to attach the customer.
        /// </summary>
        private ValidationResult ValidateCustomer(int customerId)
        {
            var customer = _container.Resolve<ICustomersDatabaseService>().GetCustomerByMainObjectId(customerId);

            if (customer == null)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strNotValidCustomer"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// An empty list is rejected. Otherwise the ids are checked in order and the first one that
        /// is unknown or not of type Service ends the loop with that error.
        /// </summary>
        private async Task<ValidationResult> ValidateServices(IEnumerable<int> services)
        {
            if (!services.Any())
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strNeedAtleastOneService", GlobalVariables.APIStartUpCulture));
            }

            var service = _container.Resolve<IServiceAndItemsDatabaseService>();
            foreach (var item in services)
            {
                var eService = await service.GetByIdAsync(item);
                if (eService == null)
                {
                    return new ValidationResult(
                               ErrorLevel.Critical,
                               Translator.GetString("strInvalidServiceAndItem", GlobalVariables.APIStartUpCulture));
                }

                if (eService.Identifier != ServiceAndItemsType.Service)
                {
                    return new ValidationResult(
                               ErrorLevel.Critical,
                               Translator.GetString(
                                   "strInvalidServiceAndItemType",
                                   GlobalVariables.APIStartUpCulture));
                }
            }

            return ValidationResult.NoError;
        }

        private async Task<ValidationResult> ValidatePremises(int premisesId)
        {
            if (!await _container.Resolve<IPremisesDatabaseService>().HasPremisesWithThatId(premisesId))
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strNotValidPremises", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        private async Task<ValidationResult> ValidateEmployee(int employeeId)
        {
            if (!await _container.Resolve<IEmployeesDatabaseService>().HasEmployeeWithThatId(employeeId))
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strNotValidEmployee", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Fetches the premises and asks the spa operation service whether the period on that date
        /// is free. Only the time-of-day parts of fromTime and toTime are passed. Of the possible
        /// results, only NotFreeHourAtThatPeriod and Blocked are treated as errors; any other value
        /// passes.
        /// </summary>
        private async Task<ValidationResult> ValidatePremisesAvailability(DateTime date, DateTime fromTime, DateTime toTime, int premisesId)
        {
            var premises = await this._container.Resolve<IPremisesDatabaseService>().GetPremisesById(premisesId);
            var availability = await _container.Resolve<ISpaOperationService>()
                .HasSpaOperationForThePeriod(0, date, fromTime.TimeOfDay, toTime.TimeOfDay, premises);
            if (availability == PremisesAvailabilityType.NotFreeHourAtThatPeriod)
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strErrorNoFreeHoursForTheSelectedPeriod", GlobalVariables.APIStartUpCulture));
            }
            else if (availability == PremisesAvailabilityType.Blocked)
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strPremisesIsBlockedForPeriod", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Rejects only the two sentinel extremes of DateTime. It reports the start-time message
        /// because no separate date message is used.
        /// </summary>
        private ValidationResult ValidateDate(DateTime date)
        {
            if (date == DateTime.MinValue || date == DateTime.MaxValue)
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strNotValidStartTime", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Re-reads the configuration so that the bounds are current. If it cannot be read, the
        /// request fails with the invalid-work-time message.
        /// </summary>
        private ValidationResult ValidateFromTime(DateTime fromTime)
        {
            if (!this.GetTimeConfiguration())
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidWorkTime", GlobalVariables.APIStartUpCulture));
            }

            // Only the time of day is compared. Example with hours 09:00 to 21:00: a start of
            // 08:30 fails and 09:00 passes. When the configured start and end times of day are
            // equal, the lower bound is skipped and any start time is accepted.
            if (fromTime == DateTime.MinValue || fromTime == DateTime.MaxValue || (fromTime.TimeOfDay < this.fromTime.TimeOfDay && this.fromTime.TimeOfDay != this.toTime.TimeOfDay))
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strNotValidStartTime", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        private ValidationResult ValidateEndTime(DateTime endTime, DateTime fromTime)
        {
            if (!this.GetTimeConfiguration())
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidWorkTime", GlobalVariables.APIStartUpCulture));
            }

            // Mirrors the start check on the upper bound. With an end hour of 21:00, 21:30 fails
            // and 21:00 passes. When the configured start and end times are equal, this bound is
            // skipped too.
            if (endTime == DateTime.MinValue || endTime == DateTime.MaxValue || (endTime.TimeOfDay > this.toTime.TimeOfDay && this.fromTime.TimeOfDay != this.toTime.TimeOfDay))
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strNotValidEndTime", GlobalVariables.APIStartUpCulture));
            }

            // Compared by time of day, so a range of 10:00 on one day to 10:00 on the next gets
            // past the full DateTime check in MakeSpaOperation but is rejected here.
            if (endTime.TimeOfDay == fromTime.TimeOfDay)
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strStartTimeAndEndTimeAreEqual", GlobalVariables.APIStartUpCulture));
            }

            // Catches ranges that cross midnight. For example, 20:00 to 10:00 the next day has an
            // end time of day earlier than its start, so it fails.
            if (endTime.TimeOfDay < fromTime.TimeOfDay)
            {
                return new ValidationResult(
                           ErrorLevel.Critical,
                           Translator.GetString("strEndTimeIsLessThanStartTime", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Records existence errors for both objects first, so a request with two bad ids reports
        /// both. It returns before the date check when either object is null, because that check
        /// reads properties of both.
        /// </summary>
        private void ValidateOperations(ISpaOperation contextSpa, IOperation contextOperation)
        {
            var validationResult = ValidateIfSpaExist(contextSpa);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("spaOperationId", validationResult.Message);
            }

            validationResult = ValidateIfOperationExist(contextOperation);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("operationId", validationResult.Message);
            }

            if (contextSpa == null || contextOperation == null)
            {
                return;
            }

            validationResult = ValidateIfSpaIsValidDate(contextSpa, contextOperation);
            if (validationResult.ErrorLevel == ErrorLevel.Critical)
            {
                this.ModelState.AddModelError("operationId", validationResult.Message);
            }
        }

        /// <summary>
        /// The spa date must fall between the operation's FromDate and ToDate, ends included, with
        /// the operation's bounds reduced to their day parts.
        /// </summary>
        private ValidationResult ValidateIfSpaIsValidDate(ISpaOperation contextSpa, IOperation contextOperation)
        {
            if (contextSpa.Date < contextOperation.FromDate.Date || contextSpa.Date > contextOperation.ToDate.Date)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidSpaOperationDate", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        private ValidationResult ValidateIfOperationExist(IOperation contextOperation)
        {
            if (contextOperation == null)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidOperation", GlobalVariables.APIStartUpCulture));
            }

            // Only operations whose state identifier is Active, Reserved or Session accept a spa
            // operation. Every other state is treated the same as a missing operation.
            if (contextOperation.State.Identifier != (int)ReservationStateType.Active &&
                contextOperation.State.Identifier != (int)ReservationStateType.Reserved &&
                contextOperation.State.Identifier != (int)ReservationStateType.Session)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidOperation", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        private ValidationResult ValidateIfSpaExist(ISpaOperation contextSpa)
        {
            if (contextSpa == null)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidSpaOperation", GlobalVariables.APIStartUpCulture));
            }

            // A spa operation that is already linked to an operation cannot be linked again.
            // Moving it to a different operation is therefore refused here.
            if (contextSpa.Operation != null)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strCannotAssociateStaOperationWithReservation", GlobalVariables.APIStartUpCulture));
            }

            return ValidationResult.NoError;
        }

        [HttpPost]
        [Route("api/spa/operations/spaOperationId={spaOperationId}&operationId={operationId}")]
        public async Task<IHttpActionResult> AttachSpaOperationToOperation(int spaOperationId, int operationId)
        {
            // Both ids must be positive before any lookup is made. Zero or a negative value is
            // rejected straight away with BadRequest.
            if (spaOperationId <= 0)
            {
                return this.BadRequest($"Invalid SpaOperationId : {spaOperationId}");
            }

            if (operationId <= 0)
            {
                return this.BadRequest($"Invalid OperationId : {operationId}");
            }

            var contextSpa = await _spaServices.GetSpaOperationById(spaOperationId);
            var contextOperation = await _spaServices
                .CreateService<IOperationsDatabaseService>().FindAsync(operationId);

            this.ValidateOperations(contextSpa, contextOperation);

            if (!this.ModelState.IsValid)
            {
                return this.BadRequest(this.ModelState);
            }

            // Adds the spa operation only if the collection does not already hold an entry with
            // the same SpaOperationId, so the same spa operation is never listed twice.
            if (!contextOperation.SpaOperations.Any(spa => spa.SpaOperationId == contextSpa.SpaOperationId))
            {
                contextOperation.SpaOperations.Add(contextSpa);
            }

            await _spaServices.SaveChangesAsync();

            return this.Ok();
        }

        [HttpGet]
        [Route("api/spa/operations/premisesId={premisesId}&fromDate={fromDate}&toDate={toDate}")]
        public async Task<IHttpActionResult> GetSpaOperations(int premisesId, DateTime fromDate, DateTime toDate)
        {
            // The premises id is checked against OperationItemId, because that is the premises key
            // this controller uses in the response model.
            if (premisesId <= 0)
            {
                return this.BadRequest($"Invalid OperationItemId: {premisesId}");
            }

            // Equal dates are allowed, which requests a single-date range.
            if (fromDate > toDate)
            {
                return this.BadRequest($"Invalid dates: fromDate: {fromDate} > toDate: {toDate}");
            }

            var operations = await _spaServices.GetAllSpaOperationsAsync(fromDate, toDate);
            // Every spa operation in the range is fetched first, and the filter by premises runs
            // in memory afterwards. Each returned operation must have a Premises, because its
            // OperationItemId is read without a null check.
            operations = operations.Where(p => p.Premises.OperationItemId == premisesId);
            return this.Ok(operations.Select(p => this.GenerateSpaOperationModel(p)));
        }

        [HttpGet]
        [Route("api/spa/operations/fromDate={fromDate}&toDate={toDate}")]
        public async Task<IHttpActionResult> GetSpaOperations(DateTime fromDate, DateTime toDate)
        {
            if (fromDate > toDate)
            {
                return this.BadRequest($"Invalid dates: fromDate: {fromDate} > toDate: {toDate}");
            }

            // Returns every spa operation in the range, with no premises filter.
            var operations = await _spaServices.GetAllSpaOperationsAsync(fromDate, toDate);
            return this.Ok(operations.Select(p => this.GenerateSpaOperationModel(p)));
        }

        /// <summary>
        /// Maps a spa operation to the response shape. Premises, State and Customer are read from p
        /// and written into sub-objects that already exist on the new model, so both sides must be
        /// non-null for those three. Operation and Employee are created only when p has them, and
        /// otherwise keep the model's default.
        /// </summary>
        private SpaOperationModel GenerateSpaOperationModel(ISpaOperation p)
        {
            var model = new SpaOperationModel();
            model.SpaOperationId = p.SpaOperationId;
            model.Amount = p.Amount;
            model.Date = p.Date;
            model.FromTime = p.StartTime;
            model.ToTime = p.EndTime;
            model.Note = p.Description;
            model.Premises.PremisesId = p.Premises.OperationItemId;
            model.Premises.Number = p.Premises.Number;
            model.Premises.PremisesName = p.Premises.Name;
            // The state's EnumOperationStateId goes to StateId, and its Identifier is passed
            // through unchanged.
            model.State.StateId = p.State.EnumOperationStateId;
            model.State.Identifier = p.State.Identifier;
            model.State.Description = p.State.Description;
            model.Customer.CustomerId = p.Customer.MainObjectId;
            model.Customer.Name = p.Customer.Name;

            if (p.Operation != null)
            {
                model.Operation = new OperationSpaOperationModel();
                model.Operation.OperationId = p.Operation.MainObjectId;
                model.Operation.Number = p.Operation.Number;
            }

            if (p.Employee != null)
            {
                model.Employee = new EmployeeModel();
                model.Employee.Id = p.Employee.EmployeeId;
                model.Employee.Name = p.Employee.Name;
                model.Employee.Number = p.Employee.Number;
                model.Employee.Description = p.Employee.Description;
            }

            return model;
        }

        /// <summary>
        /// Keeps only the time of day of each bound. For example, a stored value of 09:00 is
        /// returned as the TimeSpan 09:00:00.
        /// </summary>
        private WorkTimeModel GetModel(DateTime fromTime, DateTime toTime, TimeSpan timeRange)
        {
            return new WorkTimeModel
            {
                FromTime = fromTime.TimeOfDay,
                ToTime = toTime.TimeOfDay,
                TimeRange = timeRange,
            };
        }

        /// <summary>
        /// Reads the three spa configuration values in order and stops at the first one that fails
        /// to parse. A failed TryParse still sets its out field to the default value, so after a
        /// false return the fields may be partly overwritten. Callers must not read them in that
        /// case.
        /// </summary>
        private bool GetTimeConfiguration()
        {
            var startHour = this.configurationDbService.GetDatabaseConfigurationWithoutUser(ConfigurationKey.SpaConfigurationStartingHour);
            // The hours are parsed as full DateTime values. Callers use only their TimeOfDay.
            if (startHour == null || !DateTime.TryParse(startHour, out this.fromTime))
            {
                return false;
            }

            var endHour = this.configurationDbService.GetDatabaseConfigurationWithoutUser(ConfigurationKey.SpaConfigurationEndingHour);
            if (startHour == null || !DateTime.TryParse(endHour, out this.toTime))
            {
                return false;
            }

            // The range is parsed as a TimeSpan and only passed back to clients by GetWorkTime. No
            // validation in this controller reads it.
            var range = this.configurationDbService.GetDatabaseConfigurationWithoutUser(ConfigurationKey.SpaConfigurationRange);
            if (startHour == null || !TimeSpan.TryParse(range, out this.timeRange))
            {
                return false;
            }

            return true;
        }
    }
}
