using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Common;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents an initialization information of the operator of PriceRuleOperation object.
    /// </summary>
    public class PriceRuleOperationInitalizer : IObfuscatable
    {
        /// <summary>
        /// When the type is Function, the Operations list holds the nested operations.
        /// </summary>
        private PriceRuleOperationType type;
        private string strIdentifier;
        private string strName;
        private System.Action<PriceRuleOperationBaseViewModel> initAction;
        private List<PriceRuleOperationInitalizer> operations;

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleOperationInitalizer"/> class.
        /// </summary>
        /// <param name="type">The type of the operation</param>
        /// <param name="identifier">The identifier of the class</param>
        /// <param name="name">The name of the class</param>
        /// <param name="action">The action method for initalizing</param>
        /// <param name="operations">The operations that this operation has</param>
        public PriceRuleOperationInitalizer(PriceRuleOperationType type, string identifier, string name, System.Action<PriceRuleOperationBaseViewModel> action, List<PriceRuleOperationInitalizer> operations)
            :this(type, identifier, name, action)
        {
            // Only this constructor sets operations; with the other constructor Operations stays
            // null.
            this.operations = operations;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleOperationInitalizer"/> class.
        /// </summary>
        /// <param name="type">The type of the operation</param>
        /// <param name="identifier">The identifier of the class</param>
        /// <param name="name">The name of the class</param>
        /// <param name="action">The action method for initalizing</param>
        public PriceRuleOperationInitalizer(PriceRuleOperationType type, string identifier, string name, System.Action<PriceRuleOperationBaseViewModel> action)
        {
            this.type = type;
            strIdentifier = identifier;
            strName = name;
            initAction = action;
        }

        /// <summary>
        /// Gets the type of the operation.
        /// </summary>
        public PriceRuleOperationType Type => type;

        /// <summary>
        /// Gets the identifier of the action.
        /// </summary>
        public string Identifier => strIdentifier;

        /// <summary>
        /// Gets the name of the action.
        /// </summary>
        public string Name => strName;

        /// <summary>
        /// Gets an action used to initialize the operation.
        /// </summary>
        public System.Action<PriceRuleOperationBaseViewModel> InitAction => initAction;

        /// <summary>
        /// Gets the list of PriceRuleOperationInitalizer objects describing the operations that will be commited.
        /// This is used for <see cref="PriceRuleOperationType.Function"/> operations only
        /// </summary>
        public List<PriceRuleOperationInitalizer> Operations => operations;
    }
}
