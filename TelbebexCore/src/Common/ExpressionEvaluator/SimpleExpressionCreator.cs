/*
 * Singleton factory for binary nodes. And and Or get AndOrExpression, Equal gets EqualExpression,
 * and every other type gets a plain SimpleExpression.
 */
using System;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class SimpleExpressionCreator
	{
		private SimpleExpressionCreator()
		{
			values.Add<AndOrExpression>(OperatorType.And);
			values.Add<AndOrExpression>(OperatorType.Or);
			values.Add<EqualExpression>(OperatorType.Equal);
		}

		public static SimpleExpressionCreator Instance
		{
			get { return instance; }
		}

		private BaseFactory<OperatorType, SimpleExpression> values = new BaseFactory<OperatorType, SimpleExpression>();

		/// <summary>
		/// The requested type is set on the node on both paths, so callers do not set it
		/// themselves.
		/// </summary>
		internal SimpleExpression Create(OperatorType type)
		{
			if (values.Contains(type))
			{
				var result = values.Create(type);
				result.ExpressionType = type;
				return result;
			}

			return new SimpleExpression() { ExpressionType = type };
		}

		private static SimpleExpressionCreator instance = new SimpleExpressionCreator();
	}
}
