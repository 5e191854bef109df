/*
 * Factory contract that builds the view model for one price rule action parameter from a
 * container, an initializer, an init callback and the parameter data.
 */
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.PriceRules;
using Unity;
using System;

namespace Telbebex.Core.Interfaces.Common
{
    public interface IPriceRuleActionParameterFactoryBase
    {
        PriceRuleActionParameterBaseViewModel CreatePriceRuleActionParameterViewModel(
           IUnityContainer container,
           PriceRuleActionParameterInitalizer initalizer,
           Action<PriceRuleActionParameterBaseViewModel> initAction,
           IPriceRuleParameter priceRuleParameter);
    }
}
