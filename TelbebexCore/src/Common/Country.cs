/*
 * Lists the supported countries.
 */
namespace Telbebex.Core.Common
{
    /// <summary>
    /// Values are implicit, from Bulgaria at 0 to Rwanda at 20, so inserting a member shifts every
    /// later number.
    /// </summary>
    public enum Country
    {
        Bulgaria,
        Russia,
        Kenya,
        Romania,
        Malta,
        Greece,
        Cyprus,
        Kazakhstan,
        Moldova,
        Belarus,
        Usa,
        Canada,
        Armenia,
        Georgia,
        Spain,
        Mexico,
        Austria,
        Ukraine,
        Tanzania,
        SouthAfrica,
        Rwanda
    }
}
