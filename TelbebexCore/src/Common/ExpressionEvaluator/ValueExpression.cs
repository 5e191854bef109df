/*
 * Leaf node for a single operand text, which the expression context resolves when the node is
 * evaluated. Reflection reads or writes a public property whose name matches the operand text, and
 * this is how an equals sign assigns into context objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	/// <summary>
	/// There are several possibilities in string Value:
	/// 1. property name - if it has a property it will be used;
	/// 2. constant value;
	/// 3. variable name.
	/// </summary>
	internal class ValueExpression : BaseExpression
	{
		public ValueExpression(OperatorType expressionType)
		{
			ExpressionType = expressionType;
		}

		public string Value { get; set; }

		private object GetValueFromReferenceObject(object referenceObject)
		{
			PropertyInfo property = referenceObject.GetType().GetProperties()
				.FirstOrDefault(p => string.Compare(p.Name, Value.Trim(), StringComparison.OrdinalIgnoreCase) == 0);
			if (property != null)
			{
				return property.GetValue(referenceObject, null);
			}
			else
			{
				return referenceObject;
			}
		}

		/// <summary>
		/// Resolves the same name to an object and sets its matching property, converting the value
		/// to the property type with Convert.ChangeType. When no property matches, nothing is
		/// written.
		/// </summary>
		public void SetValueToReferenceObject(IExpressionContext expressionContext, object value)
		{
			object referenceObject = expressionContext.GetVariableValue(Value);
			PropertyInfo property = referenceObject.GetType().GetProperties()
				.FirstOrDefault(p => string.Compare(p.Name, Value.Trim(), StringComparison.OrdinalIgnoreCase) == 0);
			if (property != null)
			{
				property.SetValue(referenceObject, Convert.ChangeType(value, property.PropertyType, null), null);
			}
		}

		public override string CreateExpression(IOperatorSymbols expressionSymbols)
		{
			return Value.Trim();
		}

		/// <summary>
		/// Looks the text up in the context. A reference-type result is checked for a public
		/// property named like the text, ignoring case, and that property's value is returned
		/// instead of the object. Strings are reference types too, so text "length" that resolves
		/// to a string would return its length.
		/// </summary>
		public override object GetValue(IExpressionContext expressionContext)
		{
			var currentValue = expressionContext.GetVariableValue(Value);
			if (currentValue.GetType().IsClass)
			{
				return GetValueFromReferenceObject(currentValue);
			}
			else
			{
				return currentValue;
			}
		}

		/// <summary>
		/// Exact, case-sensitive match on the trimmed text.
		/// </summary>
		public override bool FindVariable(string identifier)
		{
			return Value.Trim() == identifier;
		}

		/// <summary>
		/// A leaf cannot extend itself; parent nodes check for a ValueExpression operand and
		/// replace it with a new binary node instead.
		/// </summary>
		public override void AddExpression(IOperatorSymbols expressionSymbols, string identifier, string expressionSymbol, string additionalSymbol = "")
		{
			// nothing to do here...
		}

		/// <summary>
		/// Parents such as FunctionExpression and comma nodes add a leaf's value themselves, so a
		/// leaf has nothing to add.
		/// </summary>
		public override void GetParametersValue(IExpressionContext expressionContext, ICollection<object> parameters)
		{
			// nothing to do here...
		}

		public override void SetIsPartOfIfExpression(bool isPartOfIfExpression)
		{
			IsPartOfIfExpression = isPartOfIfExpression;
		}
	}
}
