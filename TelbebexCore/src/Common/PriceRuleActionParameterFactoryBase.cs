/*
 * Creates price-rule action parameter view models: the initializer's Type picks a view model class
 * from a factory map built on first use, and the new instance is then initialized with the
 * container, the initializer and the rule parameter. Subclasses can override CreateFactory to
 * change or extend the map, or override the creation method itself.
 */
using System;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.PriceRules;
using Unity;

namespace Telbebex.Core.Common
{
    public class PriceRuleActionParameterFactoryBase : IPriceRuleActionParameterFactoryBase
    {
        private Factory<PriceRuleActionParameterType, PriceRuleActionParameterBaseViewModel> factory;

        /// <summary>
        /// Built on the first read and reused, so this property calls CreateFactory at most once
        /// per instance.
        /// </summary>
        protected Factory<PriceRuleActionParameterType, PriceRuleActionParameterBaseViewModel> Factory
        {
            get
            {
                if (this.factory == null)
                {
                    this.factory = this.CreateFactory();
                }

                return this.factory;
            }
        }

        // Add new Action Parameter with set type and implementation
        protected virtual Factory<PriceRuleActionParameterType, PriceRuleActionParameterBaseViewModel> CreateFactory()
        {
            var result = new Factory<PriceRuleActionParameterType, PriceRuleActionParameterBaseViewModel>();

            result.Add<PriceRuleActionParameterValueViewModelBase>(PriceRuleActionParameterType.Value);
            result.Add<PriceRuleActionParameterStringViewModelBase>(PriceRuleActionParameterType.String);
            result.Add<PriceRuleActionParameterConditionViewModelBase>(PriceRuleActionParameterType.Condition);
            result.Add<PriceRuleActionParameterListViewModelBase>(PriceRuleActionParameterType.List);
            // List and DayOfWeek map to the same view model class and differ only in their key.
            result.Add<PriceRuleActionParameterListViewModelBase>(PriceRuleActionParameterType.DayOfWeek);
            result.Add<PriceRuleActionParameterFileViewModelBase>(PriceRuleActionParameterType.File);
            result.Add<PriceRuleActionParameterEmailViewModelBase>(PriceRuleActionParameterType.Email);
            result.Add<PriceRuleActionParameterMultistringViewModelBase>(PriceRuleActionParameterType.Multistring);

            return result;
        }

        public virtual PriceRuleActionParameterBaseViewModel CreatePriceRuleActionParameterViewModel(
            IUnityContainer container, PriceRuleActionParameterInitalizer initalizer, Action<PriceRuleActionParameterBaseViewModel> initAction, IPriceRuleParameter priceRuleParameter)
        {
            // An unregistered Type throws ArgumentException here, before Init runs.
            var viewModel = this.Factory.Create(initalizer.Type);
            // The factory uses only the parameterless constructor, so the container, initializer
            // and parameter reach the view model solely through this Init call.
            viewModel.Init(container, initalizer, priceRuleParameter);

            return viewModel;
        }
    }
}
