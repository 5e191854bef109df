/*
 * Factory contract that produces price rule operation view models from a container, an initializer
 * and an init callback.
 */
using Telbebex.Core.ViewModels.PriceRules;
using Unity;
using System;
using System.Collections.Generic;

namespace Telbebex.Core.Interfaces.Common
{
    public interface IPriceRuleOperationFactoryBase
    {
        PriceRuleOperationBaseViewModel CreatePriceRuleOperationViewModel(
            IUnityContainer container,
            PriceRuleOperationInitalizer initalizer,
            Action<PriceRuleOperationBaseViewModel> initAction);

        /// <summary>
        /// Takes the same inputs as the single-item method but returns a list, so one initializer
        /// can yield several operation view models.
        /// </summary>
        List<PriceRuleOperationBaseViewModel> CreatePriceRulesOperationViewModel(
            IUnityContainer container,
            PriceRuleOperationInitalizer initalizer,
            Action<PriceRuleOperationBaseViewModel> initAction);
    }
}
