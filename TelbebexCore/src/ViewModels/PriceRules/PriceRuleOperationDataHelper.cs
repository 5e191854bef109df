using Unity;
using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Core.Common;
using Telbebex.Core.Common.ExpressionEvaluator;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents the information and method set of <see cref="PriceRuleOperationBaseViewModel"/>
    /// that need to be remember to retain the actual state of the view model.
    /// </summary>
    public class PriceRuleOperationDataHelper
    {
        /// <summary>
        /// The value is stored as an object reference, so any change made inside that object is not
        /// undone by ReloadData.
        /// </summary>
        private object objValue;
        private EnumElement<OperatorType> priceRuleOperand;
        private EnumElement<OperatorType> logicalOperand;
        private bool isLogicalOperandEnabled;
        private bool isDeleted;

        /// <summary>
        /// Gets or sets the view model instance that state should be stored.
        /// </summary>
        public PriceRuleOperationBaseViewModel ViewModel { get; set; }

        /// <inheritdoc/>
        public virtual void Remember(PriceRuleOperationBaseViewModel viewModel)
        {
            objValue = viewModel.Value;
            priceRuleOperand = viewModel.PriceRuleOperand;
            logicalOperand = viewModel.LogicalOperand;
            isLogicalOperandEnabled = viewModel.IsLogicalOperandEnabled;
            isDeleted = viewModel.IsDeleted;
            ViewModel = viewModel;
        }

        /// <inheritdoc/>
        public virtual void ReloadData(PriceRuleOperationBaseViewModel viewModel)
        {
            // An operation that was deleted at Remember time and is still deleted is left as it
            // is.
            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }

            viewModel.Value = objValue;
            viewModel.PriceRuleOperand = priceRuleOperand;
            viewModel.LogicalOperand = logicalOperand;
            viewModel.IsLogicalOperandEnabled = isLogicalOperandEnabled;
            viewModel.IsDeleted = isDeleted;
        }

        /// <inheritdoc/>
        public void ClearData()
        {
            ViewModel = null;
        }
    }
}
