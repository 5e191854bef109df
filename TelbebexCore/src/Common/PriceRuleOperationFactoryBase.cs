/*
 * Creates price-rule operation view models: a factory map, built on first use, turns an
 * initializer's Type into a view model class, and each new instance is initialized with the
 * container and its initializer. CreatePriceRulesOperationViewModel turns an initializer with
 * sub-operations into one view model per sub-initializer, and otherwise into a one-item list for
 * the initializer itself. Subclasses can override CreateFactory to change the map.
 */
namespace Telbebex.Core.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telbebex.Core.Interfaces.Common;
    using Telbebex.Core.ViewModels.PriceRules;
    using Unity;

    public class PriceRuleOperationFactoryBase : IPriceRuleOperationFactoryBase
    {
        private Factory<PriceRuleOperationType, PriceRuleOperationBaseViewModel> factory;

        /// <summary>
        /// Built on the first read and reused afterwards.
        /// </summary>
        protected Factory<PriceRuleOperationType, PriceRuleOperationBaseViewModel> Factory
        {
            get
            {
                if (factory == null)
                {
                    factory = CreateFactory();
                }

                return factory;
            }
        }

        // Add new operation with set type and implementation
        protected virtual Factory<PriceRuleOperationType, PriceRuleOperationBaseViewModel> CreateFactory()
        {
            var result = new Factory<PriceRuleOperationType, PriceRuleOperationBaseViewModel>();

            result.Add<PriceRuleOperationValueViewModelBase>(PriceRuleOperationType.Value);
            result.Add<PriceRuleOperationStringViewModelBase>(PriceRuleOperationType.String);
            result.Add<PriceRuleOperationConditionViewModelBase>(PriceRuleOperationType.Condition);
            result.Add<PriceRuleOperationDateTimeViewModelBase>(PriceRuleOperationType.DateTime);
            result.Add<PriceRuleOperationListViewModelBase>(PriceRuleOperationType.List);

            return result;
        }

        public virtual PriceRuleOperationBaseViewModel CreatePriceRuleOperationViewModel(
            IUnityContainer container, PriceRuleOperationInitalizer initalizer,
            Action<PriceRuleOperationBaseViewModel> initAction)
        {
            // An unregistered Type throws ArgumentException before Init is reached.
            var viewModel = this.Factory.Create(initalizer.Type);
            viewModel.Init(container, initalizer);

            return viewModel;
        }

        public virtual List<PriceRuleOperationBaseViewModel> CreatePriceRulesOperationViewModel(
            IUnityContainer container, PriceRuleOperationInitalizer initalizer,
            Action<PriceRuleOperationBaseViewModel> initAction)
        {
            var models = new List<PriceRuleOperationBaseViewModel>();
            
            // With sub-operations present, the outer initializer gets no view model of its own,
            // each child uses its own InitAction, and the children's own Operations are not
            // expanded here; two sub-initializers give a two-item list.
            if (initalizer.Operations != null && initalizer.Operations.Any())
            {
                foreach (var subInitalizer in initalizer.Operations)
                {
                    models.Add(this.CreatePriceRuleOperationViewModel(container, subInitalizer, subInitalizer.InitAction));
                }
            }
            else
            {
                // A null or empty Operations list still yields exactly one view model, built from
                // the outer initializer.
                models.Add(this.CreatePriceRuleOperationViewModel(container, initalizer, initAction));
            }

            return models;
        }
    }
}
