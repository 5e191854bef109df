/*
 * Saves the selected action of a price rule action list and the value of each parameter of that
 * action, keeping one parameter helper per parameter. ReloadData selects the saved initializer
 * again and then matches each current parameter to a stored helper by identifier.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents the information and method set of <see cref="PriceRuleActionListBaseViewModel"/>
    /// that need to be remember to retain the actual state of the view model.
    /// </summary>
    public class PriceRuleActionListDataHelper
    {
        /// <summary>
        /// Used to store the selected parameters before changes.
        /// </summary>
        private List<PriceRuleActionParameterDataHelper> parameters = new List<PriceRuleActionParameterDataHelper>();

        private PriceRuleActionInitalizer selectedActionInitalizer;


        /// <inheritdoc/>
        public virtual void Remember(PriceRuleActionListBaseViewModel viewModel)
        {
            selectedActionInitalizer = viewModel.SelectedActionInitalizer;
            // If no action view model exists, only the selection is saved, and the parameter
            // helpers from an earlier Remember are kept.
            if (viewModel.ActionViewModel == null)
            {
                return;
            }

            // Old helpers release their view model references before the list is emptied.
            foreach (var parameter in parameters)
            {
                parameter.ClearData();
            }
            parameters.Clear();

            foreach (var actionViewModelParameter in viewModel.ActionViewModel.Parameters)
            {
                PriceRuleActionParameterDataHelper dataHelper = new PriceRuleActionParameterDataHelper();
                dataHelper.Remember(actionViewModelParameter);
                parameters.Add(dataHelper);
            }
        }

        /// <inheritdoc/>
        public virtual void ReloadData(PriceRuleActionListBaseViewModel viewModel)
        {
            // The setter does nothing for the same instance; otherwise it rebuilds the action view
            // model and marks it changed.
            viewModel.SelectedActionInitalizer = selectedActionInitalizer;

            if (viewModel.ActionViewModel == null)
            {
                return;
            }

            foreach (var actionViewModelParameter in viewModel.ActionViewModel.Parameters)
            {
                // Each current parameter identifier must match exactly one stored helper, or
                // Single throws InvalidOperationException.
                parameters.Single(a => a.ViewModel.Identifier == actionViewModelParameter.Identifier)
                    .ReloadData(actionViewModelParameter);
            }
        }
    }
}
