/*
 * Converts between price-rule scripts and the view models that edit them. CreateOperationList
 * parses a condition script into an expression tree using the container's operator symbols. It
 * then flattens the comparison leaves into operation view models and links neighbouring operations
 * with the And/Or operator between them. CreateAction picks the action initializer that matches a
 * rule's action identifier. For non-function actions, it copies values from the rule script's
 * tokens into the action's parameters by aligning them with the initializer's script terms. The
 * initializer lists are virtual, so derived services can supply their own fields and actions.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Common.Constants;
using Telbebex.Core.Common.ExpressionEvaluator;
using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.ViewModels.PriceRules;
using Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Telbebex.Core.Services
{
    /// <summary>
    /// Handles the converting operation between script text and operation collection.
    /// </summary>
    /// <seealso cref="IPriceRulesService" />
    public class PriceRulesServiceBase : IPriceRulesService, IObfuscatable
    {
        #region Properties

        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>The container.</value>
        protected IUnityContainer Container { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRulesServiceBase"/> class.
        /// </summary>
        public PriceRulesServiceBase(IUnityContainer container)
        {
            Container = container;
        }

        #endregion

        #region Methods

        /// <summary>
        /// <see cref="IPriceRulesService.GetOperationInitalizers"/>
        /// </summary>
        /// <returns></returns>
        public virtual List<PriceRuleOperationInitalizer> GetOperationInitalizers()
        {
            // The base operations are price value and total amount, both of Value type, with
            // labels taken from translated resources; derived services can override this to offer
            // more fields.
            return new List<PriceRuleOperationInitalizer>()
            {
                new PriceRuleOperationInitalizer(PriceRuleOperationType.Value, PriceRulesFieldsBase.PriceValue, Translator.GetString("strPriceRulePriceValue"), null),
                new PriceRuleOperationInitalizer(PriceRuleOperationType.Value, PriceRulesFieldsBase.TotalAmount, Translator.GetString("strPriceRuleOperationAmount"), null)
            };
        }

        /// <summary>
        /// <see cref="IPriceRulesService.GetActionInitalizers"/>
        /// </summary>
        /// <returns></returns>
        public virtual List<PriceRuleActionInitalizer> GetActionInitalizers()
        {
            // The base service defines no actions; if this empty list is passed to CreateAction,
            // no initializer matches and it returns null.
            return new List<PriceRuleActionInitalizer>();
        }

        /// <summary>
        /// Creates collection of <see cref="PriceRuleOperationBaseViewModel"/> from the <paramref name="expression"/> script.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="listOperationInitalizers">The list operation initalizers.</param>
        /// <returns>
        /// List of <see cref="PriceRuleOperationBaseViewModel" />
        /// </returns>
        public List<PriceRuleOperationBaseViewModel> CreateOperationList(string expression, List<PriceRuleOperationInitalizer> listOperationInitalizers, bool isException)
        {
            // The returned list stays empty when the operator service is missing, the tree is
            // empty, or the first node isn't an if-then-else.
            List<PriceRuleOperationBaseViewModel> operationList = new List<PriceRuleOperationBaseViewModel>();
            IOperatorSymbols rpnOperatorsService = Container.Resolve<IOperatorSymbols>();
            if (rpnOperatorsService != null)
            {
                ExpressionTree expressionTree = RpnParser.CreateExpressionTree(rpnOperatorsService, expression);
                if (expressionTree.Count > 0)
                {
                    // Only the first node of the tree is read, and of it only the condition; the
                    // then and else branches play no part here.
                    if (expressionTree[0] is IfThenElseExpression ifExpression)
                    {
                        SimpleExpression sExpression = ifExpression.IfExpression as SimpleExpression;
                        if (isException)
                        {
                            // For exception rules, the conditions are expected as the operand of a
                            // Not on the right side of the condition; if the right side isn't a
                            // NotExpression, nothing is added.
                            if (sExpression.RightSide is NotExpression notExpression)
                            {
                                AddOperationRecursive(notExpression.LeftSide, operationList, listOperationInitalizers);
                            }
                        }
                        else
                        {
                            // For normal rules, a Not on the right means the conditions sit on the
                            // left side; otherwise the whole condition is treated as the operation
                            // chain.
                            if (sExpression.RightSide.ExpressionType == OperatorType.Not)
                            {
                                AddOperationRecursive(sExpression.LeftSide, operationList, listOperationInitalizers);
                            }
                            else
                            {
                                AddOperationRecursive(ifExpression.IfExpression, operationList, listOperationInitalizers);
                            }
                        }
                    }
                }
            }

            return operationList;
        }

        /// <summary>
        /// Creates a <see cref="PriceRuleActionBaseViewModel"/> from by <paramref name="priceRule"/> ActionIdentifier and Script.
        /// </summary>
        /// <param name="priceRule">The price rule.</param>
        /// <param name="listActionInitalizers">The list action initalizers.</param>
        /// <returns></returns>
        public PriceRuleActionBaseViewModel CreateAction(IPriceRule priceRule, List<PriceRuleActionInitalizer> listActionInitalizers)
        {
            // Null is returned for a missing rule, a missing operator service, an empty script, or
            // when no initializer's identifier equals the rule's action identifier.
            PriceRuleActionBaseViewModel action = null;
            if (priceRule == null)
            {
                return action;
            }

            IOperatorSymbols rpnOperatorsService = Container.Resolve<IOperatorSymbols>();
            PriceRuleActionInitalizer initalizer = listActionInitalizers.FirstOrDefault(i => i.Identifier == priceRule.ActionIdentifier);
            if (rpnOperatorsService == null || string.IsNullOrEmpty(priceRule.Script) || initalizer == null)
            {
                return action;
            }

            List<string> actionParameters = new List<string>();
            // Non-function actions have their parameter values read back from the rule script;
            // function actions are built without that step.
            if (!initalizer.IsFunction)
            {
                // parse priceRule.Script in tokens
                foreach (ExpressionItem expItem in new Tokenizer(rpnOperatorsService, priceRule.Script).FirstOrDefault())
                {
                    // Only the first token group produced from the rule script is used, and each
                    // token value is trimmed.
                    actionParameters.Add(expItem.Value.Trim());
                }

                // parse initalizer.Script in terms
                List<string> actionScriptParameters = new List<string>();
                // Splitting on single spaces gives empty entries for repeated spaces; dropping
                // them makes term positions count only real terms.
                string[] actionScriptTerms = initalizer.Script.Split(' ');
                foreach (string item in actionScriptTerms)
                {
                    string trimedItem = item.Trim();
                    if (!string.IsNullOrEmpty(trimedItem))
                    {
                        actionScriptParameters.Add(trimedItem);
                    }
                }

                action = new PriceRuleActionBaseViewModel(Container, initalizer, priceRule);
                if (actionParameters.Count > 0 && actionScriptParameters.Count > 0)
                {
                    // The rule script may hold more tokens than the initializer's template, and
                    // the difference shifts each template position onto its token. Example: terms
                    // [A, p1, p2] and tokens [x, A, 10, 20] give a shift of 1, so p1 at index 1
                    // takes token 2, which is 10, and p2 takes token 3, which is 20.
                    int actionTokenStartValueShift = actionParameters.Count() - actionScriptParameters.Count();
                    foreach (PriceRuleActionParameterBaseViewModel par in action.Parameters)
                    {
                        // A parameter whose identifier isn't among the terms gets index -1 and
                        // keeps its value; the count check keeps the shifted index below the
                        // number of tokens.
                        int actionTokenStartValue = actionScriptParameters.IndexOf(actionScriptParameters.FirstOrDefault(a => a == par.Identifier));
                        if (actionTokenStartValue > -1 && actionParameters.Count() > actionTokenStartValue + actionTokenStartValueShift)
                        {
                            par.Value = actionParameters[actionTokenStartValue + actionTokenStartValueShift];
                        }
                    }
                }
            }
            else
            {
                // Function actions are created without reading any parameter values from the
                // script.
                action = new PriceRuleActionBaseViewModel(Container, initalizer, priceRule);
            }

            return action;
        }

        #endregion

        #region Utilites

        /// <summary>
        /// Recursively creates list of <see cref="PriceRuleOperationBaseViewModel"/>
        /// </summary>
        /// <param name="exp">The exp.</param>
        /// <param name="list">The list.</param>
        /// <param name="listOperationInitalizers">The list operation initalizers.</param>
        private void AddOperationRecursive(IExpression exp, List<PriceRuleOperationBaseViewModel> list, List<PriceRuleOperationInitalizer> listOperationInitalizers)
        {
            // Each leaf call either adds exactly one operation or throws, so after recursing into
            // a left side the list holds at least one item for the step below.
            SimpleExpression simpleExp = exp as SimpleExpression;
            // And/Or nodes are flattened in order: first the left side's operations, then the
            // connecting operator is stored on the last of them, then the right side. Example: (a
            // > 1 And b < 2) Or c = 3 gives a with And, b with Or, and c with no connector set
            // here.
            if (exp.ExpressionType == OperatorType.And || exp.ExpressionType == OperatorType.Or)
            {
                this.AddOperationRecursive(simpleExp.LeftSide, list, listOperationInitalizers);
                PriceRuleOperationBaseViewModel priceRuleOperation = list.ElementAt(list.Count - 1);
                priceRuleOperation.LogicalOperand = priceRuleOperation.LogicalOperands.FirstOrDefault(e => e.Element == simpleExp.ExpressionType);
                this.AddOperationRecursive(simpleExp.RightSide, list, listOperationInitalizers);
            }
            else
            {
                // A leaf is read as the field identifier on the left and the comparison value on
                // the right; a side that isn't a value expression becomes an empty string.
                string paramName = simpleExp.LeftSide is ValueExpression ? (simpleExp.LeftSide as ValueExpression).Value.Trim() : string.Empty;
                string paramValue = simpleExp.RightSide is ValueExpression ? (simpleExp.RightSide as ValueExpression).Value.Trim() : string.Empty;
                // The identifier must match an initializer; otherwise an ArgumentException naming
                // the identifier stops the whole conversion.
                PriceRuleOperationInitalizer initalizer = listOperationInitalizers.FirstOrDefault(i => i != null && i.Identifier == paramName);
                if (initalizer != null)
                {
                    PriceRuleOperationBaseViewModel operation = this.Container.Resolve<IPriceRuleOperationFactoryBase>().CreatePriceRuleOperationViewModel(this.Container, initalizer, initalizer.InitAction);
                    // Date values are parsed with the bg-BG culture and rewritten in the current
                    // culture; if parsing fails, the raw text is kept.
                    if (operation is PriceRuleOperationDateTimeViewModelBase && DateTime.TryParse(paramValue.ToString(), new CultureInfo("bg-BG"), DateTimeStyles.None, out DateTime outDate))
                    {
                        operation.Value = outDate.ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        operation.Value = paramValue;
                    }

                    // The leaf's operator type selects the comparison operand, and FirstOrDefault
                    // leaves it null when no operand has that type.
                    operation.PriceRuleOperand = operation.PriceRuleOperands.FirstOrDefault(e => e.Element == simpleExp.ExpressionType);
                    list.Add(operation);
                }
                else
                {
                    throw new System.ArgumentException(string.Format("CreateExpressionList::PriceRuleOperation identifier is not match! Identifier: '{0}'", paramName));
                }
            }
        }

        #endregion
     }
}
