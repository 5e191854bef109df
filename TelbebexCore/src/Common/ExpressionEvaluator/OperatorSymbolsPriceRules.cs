/*
 * Same vocabulary without the comma entry, so GetExpressionType returns None for ",".
 */
namespace Telbebex.Core.Common.ExpressionEvaluator
{
	public class OperatorSymbolsPriceRules : OperatorSymbolsBase
	{
		public OperatorSymbolsPriceRules()
		{
			Operators.Remove(",");
		}
	}
}
