/*
 * Gives the pricing policies on a move: keep the prices or recalculate them.
 */
namespace Telbebex.Core.Common
{
    public enum MovingPolicies
    {
        [DisplayString(ResourceKey = "strKeepPricesPolicy")]
        KeepPrices,
        [DisplayString(ResourceKey = "strRecalculatePricesPolicy")]
        RecalculatePrices,
    }
}
