using System;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Common;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents an initialization information of a PriceRuleActionParameter object.
    /// </summary>
    public class PriceRuleActionParameterInitalizer : IObfuscatable
    {
        private string strIdentifier;
        private string strName;
        private Action<PriceRuleActionParameterBaseViewModel> initAction;
        /// <summary>
        /// Stored only for callers; the parameter view models shown here do not read it.
        /// </summary>
        private PriceRuleActionParameterType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleActionParameterInitalizer"/> class.
        /// </summary>
        /// <param name="type">The type of the the action parameter</param>
        /// <param name="identifier">The identifier of the class</param>
        /// <param name="name">The name of the class</param>
        /// <param name="action">The object to which initialization will be applied</param>
        public PriceRuleActionParameterInitalizer(PriceRuleActionParameterType type, string identifier, string name, Action<PriceRuleActionParameterBaseViewModel> action)
        {
            this.type = type;
            strIdentifier = identifier;
            strName = name;
            initAction = action;
        }

        /// <summary>
        /// Gets the type of the action parameter.
        /// </summary>
        public PriceRuleActionParameterType Type => type;

        /// <summary>
        /// Gets the identifier of the action parameter.
        /// </summary>
        public string Identifier => strIdentifier;

        /// <summary>
        /// Gets the name of the action parameter.
        /// </summary>
        public string Name => strName;

        /// <summary>
        /// Gets an action method wich to intialize the action parameter.
        /// </summary>
        public Action<PriceRuleActionParameterBaseViewModel> InitAction => initAction;
    }
}
