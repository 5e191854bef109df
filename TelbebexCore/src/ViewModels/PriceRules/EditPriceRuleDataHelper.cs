/*
 * Saves the editable state of a price rule view model so it can be written back later. Remember
 * copies the name, script, description, action identifier, status and deleted flag into fields,
 * and passes the operation, exception and action lists to their own list helpers. ReloadData
 * writes those values back and asks each list helper to restore its list. ClearData releases the
 * stored view model. Remember must run before ReloadData, or ReloadData writes back the fields'
 * default values.
 */
using Unity;
using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents the information and method set of <see cref="PriceRuleBaseViewModel"/>
    /// that need to be remember to retain the actual state of the view model.
    /// </summary>
    public class EditPriceRuleDataHelper : IObfuscatable
    {
        /// <summary>
        /// Used to store the selected operations and exceptions before changes.
        /// </summary>
        private PriceRuleOperationListDataHelper operationsDataHelper = new PriceRuleOperationListDataHelper();
        private PriceRuleOperationListDataHelper exceptionsDataHelper = new PriceRuleOperationListDataHelper();
        private PriceRuleActionListDataHelper actionsDataHelper = new PriceRuleActionListDataHelper();
        private string strName;
        private string strScript;
        private string strDescription;
        private string strActionIdentifier;
        private bool bStatus;
        private bool isDeleted;

        /// <summary>
        /// Gets or sets the view model instance that state should be stored.
        /// </summary>
        public PriceRuleBaseViewModel ViewModel { get; set; }

        /// <inheritdoc/>
        public virtual void Remember(PriceRuleBaseViewModel viewModel)
        {
            strName = viewModel.Name;
            strScript = viewModel.Script;
            strDescription = viewModel.Description;
            strActionIdentifier = viewModel.ActionIdentifier;
            bStatus = viewModel.Status;

            operationsDataHelper.Remember(viewModel.PriceRuleOperationListViewModel);
            exceptionsDataHelper.Remember(viewModel.PriceRuleExceptionListViewModel);
            actionsDataHelper.Remember(viewModel.PriceRuleActionListViewModel);
            isDeleted = viewModel.IsDeleted;
            // ViewModel keeps the instance passed to Remember; ReloadData works only on its
            // argument and does not read it.
            ViewModel = viewModel;
        }
        
        /// <inheritdoc/>
        public virtual void ReloadData(PriceRuleBaseViewModel viewModel)
        {
            // Nothing is restored when both the current view model and the snapshot are marked
            // deleted; if only one of them is deleted, all values are written back and IsDeleted
            // ends up equal to the snapshot.
            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }
            
            viewModel.Name = strName;
            viewModel.Script = strScript;
            viewModel.Description = strDescription;
            viewModel.ActionIdentifier = strActionIdentifier;
            viewModel.Status = bStatus;

            // A list is restored only when its IsChanged flag is set, so an untouched list keeps
            // its current item objects.
            if (viewModel.PriceRuleOperationListViewModel.IsChanged)
            {
                operationsDataHelper.ReloadData(viewModel.PriceRuleOperationListViewModel);
            }

            if (viewModel.PriceRuleExceptionListViewModel.IsChanged)
            {
                exceptionsDataHelper.ReloadData(viewModel.PriceRuleExceptionListViewModel);
            }

            if (viewModel.PriceRuleActionListViewModel.IsChanged)
            {
                actionsDataHelper.ReloadData(viewModel.PriceRuleActionListViewModel);
            }

            // IsDeleted is written last, after every field and list has been restored.
            viewModel.IsDeleted = isDeleted;
        }

        /// <inheritdoc/>
        public void ClearData()
        {
            // Only the reference is dropped; the stored values stay, so a later ReloadData still
            // applies them.
            ViewModel = null;
        }
    }
}
