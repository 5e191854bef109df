/*
 * A pricing rule with a Script text and its ScriptCheckSum, a Status flag, an IsDeleted flag, an
 * action identifier and a collection of parameters. IPriceRulesDatabaseServiceBase adds, deletes
 * and compares rules, and IPriceRulesService builds an action view model from one.
 */
namespace Telbebex.Core.Interfaces.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// PriceRules entity class.
    /// </summary>
    public interface IPriceRule
    {
        string Name
        {
            get;
            set;
        }

        bool Status
        {
            get;
            set;
        }

        string Script
        {
            get;
            set;
        }

        int ScriptCheckSum
        {
            get;
            set;
        }

        bool IsDeleted
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        string ActionIdentifier
        {
            get;
            set;
        }

        ICollection<IPriceRuleParameter> Parameters
        {
            get;
        }
    }
}
