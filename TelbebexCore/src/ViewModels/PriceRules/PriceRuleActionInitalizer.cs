using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents an initalizer of a PriceRuleAction object.
    /// </summary>
    public class PriceRuleActionInitalizer : IObfuscatable
    {
        private string strIdentifier;
        private string strScript;
        private string strName;
        private string strDescription;
        private bool isFunction;
        /// <summary>
        /// The list is kept by reference, so changes made by the caller after construction are
        /// visible through Parameters.
        /// </summary>
        private List<PriceRuleActionParameterInitalizer> parameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleActionInitalizer"/> class.
        /// </summary>
        /// <param name="identifier">The identifier of the class</param>
        /// <param name="script">The object to which initialization will be applied</param>
        /// <param name="name">The parameter name</param>
        /// <param name="description">The description of the class</param>
        /// <param name="isFunction">Whether the action is a function</param>
        /// <param name="parameters">Initialization information used for parameters</param>
        public PriceRuleActionInitalizer(string identifier, string script, string name, string description, bool isFunction, List<PriceRuleActionParameterInitalizer> parameters)
        {
            strIdentifier = identifier;
            strScript = script;
            strName = name;
            strDescription = description;
            this.isFunction = isFunction;
            this.parameters = parameters;
        }
        
        /// <summary>
        /// Gets the identifier of the action.
        /// </summary>
        public string Identifier => strIdentifier;

        /// <summary>
        /// Gets the script of the action.
        /// </summary>
        public string Script => strScript;

        /// <summary>
        /// Gets the name of the action.
        /// </summary>
        public string Name => strName;

        /// <summary>
        /// Gets the description format of the action.
        /// </summary>
        public string DescriptionFormat => strDescription;

        /// <summary>
        /// Gets the bool value indicating whether the action is a function.
        /// </summary>
        public bool IsFunction => isFunction;

        /// <summary>
        /// Gets a list of the action parameters.
        /// </summary>
        public List<PriceRuleActionParameterInitalizer> Parameters => parameters;
        
    }
}
