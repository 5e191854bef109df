namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents the information and method set of <see cref="PriceRuleActionParameterBaseViewModel"/>
    /// that need to be remember to retain the actual state of the view model.
    /// </summary>
    public class PriceRuleActionParameterDataHelper
    {
        private object objValue;

        /// <summary>
        /// Gets or sets the view model instance that state should be stored.
        /// </summary>
        public PriceRuleActionParameterBaseViewModel ViewModel { get; set; }

        /// <inheritdoc/>
        public virtual void Remember(PriceRuleActionParameterBaseViewModel viewModel)
        {
            // The view model is stored next to the value so the list helper can match it by its
            // Identifier.
            objValue = viewModel.Value;
            ViewModel = viewModel;
        }

        /// <inheritdoc/>
        public virtual void ReloadData(PriceRuleActionParameterBaseViewModel viewModel)
        {
            // Only Value is restored; the target view model can differ from the one remembered, as
            // long as the identifiers match.
            viewModel.Value = objValue;
        }

        /// <inheritdoc/>
        public void ClearData()
        {
            ViewModel = null;
        }
    }
}
