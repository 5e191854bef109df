/*
 * Defines the formula vocabulary: the text of each operator and keyword, its OperatorType, and the
 * regular expression that splits formula text into tokens. Lookups go both ways, from symbol to
 * type while tokenizing and from type to symbol when rendering trees back to text. Subclasses can
 * change the vocabulary through the protected Operators dictionary or by overriding the regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	public class OperatorSymbolsBase : IOperatorSymbols
	{
		private Dictionary<string, OperatorType> operators;

		private Dictionary<IfThenElseType, string> ifThenElseValues = new Dictionary<IfThenElseType, string>();
		/// <summary>
		/// The single capturing group makes Regex.Split keep each matched operator or keyword as
		/// its own piece between operands, and [=&lt;&gt;]{1,2} keeps two-character comparisons
		/// such as "&gt;=" and "&lt;&gt;" whole. Keywords need word boundaries so they are not cut
		/// out of longer identifiers. Their first letter may be either case, which
		/// GetExpressionType matches case-insensitively.
		/// </summary>
		private Regex regex = new Regex(@"([+\-*/%(),]{1}|[=<>]{1,2}|\b[иИ]\b|\b[иИ]ли\b|\b[аА]ко\b|\b[тТ]о\b|\b[иИ]наче\b|[nN]ot\b)");

		public OperatorSymbolsBase()
		{
			Operators.Add("+", OperatorType.Plus);
			Operators.Add("-", OperatorType.Minus);
			Operators.Add("*", OperatorType.Multiply);
			Operators.Add("/", OperatorType.Divide);
			Operators.Add("%", OperatorType.Percent);
			Operators.Add(">", OperatorType.Greater);
			Operators.Add(">=", OperatorType.GreaterAndEqual);
			Operators.Add("=", OperatorType.Equal);
			Operators.Add("<", OperatorType.Lower);
			Operators.Add("<=", OperatorType.LowerAndEqual);
			Operators.Add("<>", OperatorType.NotEqual);
			Operators.Add("и", OperatorType.And);
			Operators.Add("или", OperatorType.Or);
			Operators.Add("ако", OperatorType.IfThenElse);
			Operators.Add("то", OperatorType.IfThenElse);
			Operators.Add("иначе", OperatorType.IfThenElse);
			Operators.Add("not", OperatorType.Not);
			Operators.Add("(", OperatorType.OpenParenthesis);
			Operators.Add(")", OperatorType.CloseParenthesis);
			Operators.Add(",", OperatorType.Comma);
			ifThenElseValues.Add(IfThenElseType.If, "ако");
			ifThenElseValues.Add(IfThenElseType.Then, "то");
			ifThenElseValues.Add(IfThenElseType.Else, "иначе");
		}

		public virtual Regex TokenizerRegex
		{
			get { return regex; }
		}

		/// <summary>
		/// Created on first access, so the base constructor and subclass constructors fill and edit
		/// the same dictionary.
		/// </summary>
		protected Dictionary<string, OperatorType> Operators
		{
			get
			{
				if (operators == null)
				{
					operators = new Dictionary<string, OperatorType>();
				}

				return operators;
			}
		}

		/// <summary>
		/// Reverse lookup that returns the first key found for the type. IfThenElse has three keys,
		/// so only one of them comes back. Types with no key, such as None or Function, throw
		/// ArgumentException.
		/// </summary>
		public string GetSimpleExpressionSymbol(OperatorType type)
		{
			if (Operators.ContainsValue(type))
			{
				return Operators.Where(v => v.Value == type).Select(v => v.Key).First();
			}
			else
			{
				throw new ArgumentException("Input type is missing!");
			}
		}

		/// <summary>
		/// Trims the symbol and compares it case-insensitively; unknown text returns
		/// OperatorType.None instead of throwing.
		/// </summary>
		public OperatorType GetExpressionType(string symbol)
		{
			var currentValue = Operators.Keys.FirstOrDefault(o => string.Compare(o, symbol.Trim(), System.StringComparison.OrdinalIgnoreCase) == 0);
			if (currentValue != null)
			{
				return Operators[currentValue];
			}
			else
			{
				return OperatorType.None;
			}
		}

		public string GetIfThenElseSymbol(IfThenElseType type)
		{
			if (ifThenElseValues.ContainsKey(type))
			{
				return ifThenElseValues[type];
			}
			else
			{
				throw new ArgumentException("Input type is missing!");
			}
		}
	}
}
