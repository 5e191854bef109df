namespace Telbebex.Core.ViewModels.PriceRules
{
    using Telbebex.Core.Common;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.Interfaces.Common;
    using Telbebex.Core.Interfaces.Helpers;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Interfaces.Services;
    using Telbebex.Core.Validation;
    using Telbebex.Prism.Commands;
    using Unity;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Represents the base class for view models that display collections of <see cref="PriceRuleOperationBaseViewModel"/>.
    /// </summary>
    public class PriceRuleOperationsListBaseViewModel :
        BaseViewModel
    {
        #region Private variables

        /// <summary>
        /// Represents a price rule containing operations and  operational logic.
        /// </summary>
        private IPriceRule priceRule;

        /// <summary>
        /// Represents the helper class that contains price rule repository, repository service class and valid rule operations for creating price rules with the help of commands.
        /// </summary>
        private IPriceRulesHelper priceRulesHelper;

        /// <summary>
        /// Determines whether the price rule object is an exception or ordinary rule.
        /// </summary>
        private bool isException;

        /// <summary>
        /// Contains the currently selected <see cref="PriceRuleOperationInitalizer"/> for creating new operations.
        /// </summary>
        private PriceRuleOperationInitalizer selectedOperationInitalizer;

        /// <summary>
        /// Contains view models for the operations for this price rule.
        /// </summary>
        private ObservableCollection<PriceRuleOperationBaseViewModel> listPriceRuleOperations;

        /// <summary>
        /// Represents how or if add price rule operations to price rules.
        /// </summary>
        private DelegateCommand<object> addOperationCommand;

        /// <summary>
        /// Represents how or if delete price rule operations from price rules.
        /// </summary>
        private DelegateCommand<object> deleteOperationCommand;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleOperationsListBaseViewModel"/> class.
        /// </summary>
        /// <param name="container">The container with registered types.</param>
        /// <param name="priceRule">A <see cref="IPriceRule"/> object.</param>
        /// <param name="priceRulesHelper">A <see cref="IPriceRulesHelper"/> object.</param>
        /// <param name="isException">A flag that determines whether the price rule belongs to the list of exceptions or not.</param>
        public PriceRuleOperationsListBaseViewModel(
            Unity.IUnityContainer container,
            IPriceRule priceRule,
            IPriceRulesHelper priceRulesHelper,
            bool isException) :
            base()
        {
            this.Container = container;

            this.priceRule = priceRule;

            this.priceRulesHelper = priceRulesHelper;

            this.isException = isException;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a command, which allows to add new operations to the price rule.
        /// </summary>
        public DelegateCommand<object> AddOperationCommand
        {
            get
            {
                // The command is created once and cached, so RaiseCanExecuteChanged on this
                // property always reaches the same instance the view is bound to.
                return this.addOperationCommand ??
                    (this.addOperationCommand = new DelegateCommand<object>(
                    (o) =>
                    {
                        this.AddOperation();
                    },
                    (o) => this.CanAddOperation()));
            }
        }

        /// <summary>
        /// Gets a command, which allows to delete operations from the price rule.
        /// </summary>
        public DelegateCommand<object> DeleteOperationCommand
        {
            get
            {
                return this.deleteOperationCommand ??
                    (this.deleteOperationCommand = new DelegateCommand<object>(
                    (o) =>
                    {
                        // The parameter must be a PriceRuleOperationBaseViewModel; any other
                        // object makes the cast throw, and null fails once DeleteOperation sets
                        // IsDeleted.
                        this.DeleteOperation((PriceRuleOperationBaseViewModel)o);
                    }));
            }
        }

        /// <summary>
        /// Gets a <see cref="IPriceRule"/> object.
        /// </summary>
        public IPriceRule PriceRule
        {
            get
            {
                return this.priceRule;
            }
        }

        /// <summary>
        /// Gets a <see cref="IPriceRulesHelper"/> object.
        /// </summary>
        public IPriceRulesHelper PriceRulesHelper
        {
            get
            {
                return this.priceRulesHelper;
            }
        }

        /// <summary>
        /// Gets a list with available <see cref="PriceRuleOperationInitalizer"/>, that contain all price rule operations to be displayed.
        /// </summary>
        public IList<PriceRuleOperationInitalizer> OperationInitalizers
        {
            get
            {
                return this.priceRulesHelper.OperationInitalizers;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="PriceRuleOperationInitalizer"/>, that is currently selected for adding new operations.
        /// </summary>
        public PriceRuleOperationInitalizer SelectedOperationInitalizer
        {
            get
            {
                return this.selectedOperationInitalizer;
            }

            set
            {
                if (this.selectedOperationInitalizer == value)
                {
                    return;
                }

                this.selectedOperationInitalizer = value;
                this.OnPropertyChanged("SelectedOperationInitalizer");
                // Without this call the add button keeps the enabled state it had for the previous
                // selection, since CanAddOperation only checks for a selected initializer.
                this.AddOperationCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets a list of all <see cref="PriceRuleOperationBaseViewModel"/>, that contain all price rule operations including deleted ones.
        /// </summary>
        public ICollection<PriceRuleOperationBaseViewModel> PriceRuleOperations
        {
            get
            {
                if (this.listPriceRuleOperations == null)
                {
                    // The list is built lazily from the rule's script on first access, so the
                    // constructor does no loading.
                    this.InitOperations();
                }

                return this.listPriceRuleOperations;
            }
        }

        /// <summary>
        /// Gets a list of all <see cref="PriceRuleOperationBaseViewModel"/>, that are available to be displayed.
        /// </summary>
        public IEnumerable<PriceRuleOperationBaseViewModel> FilteredPriceRuleOperations
        {
            get
            {
                // Deleted operations stay in PriceRuleOperations so they can still be processed
                // later; this view only hides them.
                return this.PriceRuleOperations.Where(n => this.FilterPriceRuleOperation(n));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether operations can be added to the price rule.
        /// </summary>
        /// <returns>The value represented by the truth.</returns>
        protected bool CanAddOperation()
        {
            return this.selectedOperationInitalizer != null;
        }

        /// <summary>
        /// Adds new operations to the price rule.
        /// </summary>
        protected void AddOperation()
        {
            // The factory can return several view models for one initializer, and every one is
            // added and announced separately.
            foreach (var item in this.Container.Resolve<IPriceRuleOperationFactoryBase>().CreatePriceRulesOperationViewModel(
                this.Container,
                this.selectedOperationInitalizer,
                this.selectedOperationInitalizer.InitAction))
            {
                this.PriceRuleOperations.Add(item);
                this.OnOperationAdded(item);
            }

            // This runs after all items are in, so the AND/OR state is recalculated once against
            // the new last operation.
            this.OnOperationListChanged();

            this.AddOperationCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets called when the list of operations for this price rule has changed.
        /// </summary>
        protected virtual void OnOperationListChanged()
        {
            // This must run before the change notifications so that the views read the updated
            // IsLogicalOperandEnabled flags.
            this.SetLogicalOperandEnabled();
            this.OnPropertyChanged("PriceRuleOperations");
            // The true argument is passed on to BaseViewModel.OnPropertyChanged, which is the only
            // call in this file that uses it.
            this.OnPropertyChanged("FilteredPriceRuleOperations", true);
        }

        /// <summary>
        /// Gets called when an operation has been deleted.
        /// </summary>
        /// <param name="obj">The deleted operation.</param>
        protected virtual void OnOperationDeleted(PriceRuleOperationBaseViewModel obj)
        {
        }

        /// <summary>
        /// Gets called when an operation has been added.
        /// </summary>
        /// <param name="obj">The added operation.</param>
        protected virtual void OnOperationAdded(PriceRuleOperationBaseViewModel obj)
        {
        }

        /// <summary>
        /// Displays all operations that have not been deleted.
        /// </summary>
        protected virtual void InitOperations()
        {
            // The collection is replaced, not refilled, so views bound to the old instance only
            // see the new one after a PriceRuleOperations notification.
            this.listPriceRuleOperations = new ObservableCollection<PriceRuleOperationBaseViewModel>(this.LoadScript());
            this.SetLogicalOperandEnabled();
        }

        /// <summary>
        /// Determines whether all operations should be displayed.
        /// </summary>
        /// <param name="item">The operation to display.</param>
        /// <returns>The value represented by the truth.</returns>
        protected virtual bool FilterPriceRuleOperation(PriceRuleOperationBaseViewModel item)
        {
            if (item.IsDeleted)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the operations from the price rule's script.
        /// </summary>
        /// <returns>A list of available operations in <see cref="PriceRuleOperationBaseViewModel"/> objects.</returns>
        protected virtual IEnumerable<PriceRuleOperationBaseViewModel> LoadScript()
        {
            List<PriceRuleOperationBaseViewModel> listOperations = new List<PriceRuleOperationBaseViewModel>();

            // A missing rule or an empty script gives an empty list, not null, so callers can
            // always enumerate the result.
            if (this.priceRule != null && !string.IsNullOrEmpty(this.priceRule.Script))
            {
                listOperations = this.Container.Resolve<IPriceRulesService>().CreateOperationList(
                       this.priceRule.Script,
                       this.GetAllOperationInitalizersAndSuboperations(),
                       this.isException);
            }

            return listOperations;
        }

        /// <summary>
        /// Validates the price rule for price rules.
        /// </summary>
        /// <returns>A list of price rule operations that are invalid.</returns>
        public virtual List<ValidationResult> Validate()
        {
            List<ValidationResult> listValidationResults = new List<ValidationResult>();

            ValidationResult vres;

            // Only operations that are not deleted are validated; a deleted operation with a bad
            // value does not block saving.
            foreach (PriceRuleOperationBaseViewModel item in this.FilteredPriceRuleOperations)
            {
                vres = item.ValidateValue();
                // Only results with an error are collected, so an empty list means every visible
                // operation is valid.
                if (vres.ErrorLevel != ErrorLevel.NoError)
                {
                    listValidationResults.Add(vres);
                }
            }

            return listValidationResults;
        }

        /// <summary>
        /// Determines whether a <see cref="PriceRuleOperationBaseViewModel"/> should support logical (AND or OR) operand for chaining operations.
        /// </summary>
        private void SetLogicalOperandEnabled()
        {
            // The flag is reset on deleted operations as well, so one that was last before it was
            // deleted does not stay disabled.
            foreach (PriceRuleOperationBaseViewModel item in this.PriceRuleOperations)
            {
                item.IsLogicalOperandEnabled = true;
            }

            // The last visible operation has nothing to chain to, so its AND/OR choice is
            // disabled; example: with A, B, C where C is deleted, B is disabled.
            var lastOne = this.PriceRuleOperations.LastOrDefault(a => !a.IsDeleted);
            if (lastOne != null)
            {
                lastOne.IsLogicalOperandEnabled = false;
            }
        }

        /// <summary>
        /// Represents a method that allows to mark an operation as deleted.
        /// </summary>
        /// <param name="obj">The operation to be deleted.</param>
        private void DeleteOperation(PriceRuleOperationBaseViewModel obj)
        {
            // The operation is only marked deleted, not removed, so it stays in
            // PriceRuleOperations and only the filtered view drops it.
            obj.IsDeleted = true;
            this.OnOperationDeleted(obj);
            this.OnOperationListChanged();
        }

        /// <summary>
        /// Collects all operation initializers, replacing those that have suboperations with their suboperations.
        /// </summary>
        /// <returns>A list of operation initializers.</returns>
        private List<PriceRuleOperationInitalizer> GetAllOperationInitalizersAndSuboperations()
        {
            List<PriceRuleOperationInitalizer> list = new List<PriceRuleOperationInitalizer>();
            foreach (PriceRuleOperationInitalizer initializer in this.priceRulesHelper.OperationInitalizers)
            {
                // The null-conditional guards the check, but a null initializer still reaches the
                // else branch and is added as a null entry.
                if (initializer?.Operations != null && initializer.Operations.Any())
                {
                    list.AddRange(initializer.Operations);
                }
                else
                {
                    list.Add(initializer);
                }
            }

            return list;
        }
        #endregion
    }
}
