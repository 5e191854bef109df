/*
 * A formula is an ordered list of expression tokens, filled once from a sequence.
 */
using System.Collections.Generic;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
    internal class Formula : List<ExpressionItem>
    {
        public Formula(IEnumerable<ExpressionItem> items)
            : base(items)
        {

        }
    }
}
