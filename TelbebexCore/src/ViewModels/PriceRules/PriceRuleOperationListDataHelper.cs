using System.Collections.Generic;
using System.Linq;
using Unity;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents the information and method set of <see cref="PriceRuleOperationsListBaseViewModel"/>
    /// that need to be remember to retain the actual state of the view model.
    /// </summary>
    public class PriceRuleOperationListDataHelper
    {
        /// <summary>
        /// Used to store the selected operations before changes.
        /// </summary>
        private List<PriceRuleOperationDataHelper> operations = new List<PriceRuleOperationDataHelper>();

        /// <inheritdoc/>
        public virtual void Remember(PriceRuleOperationsListBaseViewModel viewModel)
        {
            // The old helpers release their view model references before the list is cleared.
            foreach (var operation in operations)
            {
                operation.ClearData();
            }
            operations.Clear();

            // One helper is created per operation and keeps a reference to that operation;
            // ReloadData matches on this reference.
            foreach (var viewModelOperation in viewModel.PriceRuleOperations)
            {
                PriceRuleOperationDataHelper dataHelper = new PriceRuleOperationDataHelper();
                dataHelper.Remember(viewModelOperation);
                operations.Add(dataHelper);
            }
        }

        /// <inheritdoc/>
        public virtual void ReloadData(PriceRuleOperationsListBaseViewModel viewModel)
        {
            // Operations added after Remember have no helper whose ViewModel points to them, so
            // they are removed; ToList takes a copy so the collection is not changed while it is
            // being enumerated.
            foreach (var viewModelOperation in viewModel.PriceRuleOperations
                .Where(n => !operations.Any(m => m.ViewModel == n)).ToList())
            {
                // Operations removed from the collection after Remember are not put back here;
                // only the ones still present are restored.
                viewModel.PriceRuleOperations.Remove(viewModelOperation);
            }

            // The selected initializer is cleared before the values are restored.
            viewModel.SelectedOperationInitalizer = null;
            foreach (var item in viewModel.PriceRuleOperations)
            {
                // Single requires exactly one helper per remaining operation; two helpers pointing
                // to the same view model would throw.
                operations.Single(a => a.ViewModel == item).ReloadData(item);
            }
        }
    }
}
