namespace Telbebex.Core.Common
{
    /// <summary>
    /// Types of button usage.
    /// </summary>
    /// <remarks>Can not be localized. Knowledge bases are in English.</remarks>
    public enum UsageType
    {
        /// <summary>
        /// Only Visible is numbered explicitly. FrequentlyUsed and Hide get 1 and 2 from their
        /// position.
        /// </summary>
        [DisplayString(ResourceKey = "strIsVisibleType")]
        Visible = 0,
        [DisplayString(ResourceKey = "strIsFrequentlyUsedType")]
        FrequentlyUsed,
        [DisplayString(ResourceKey = "strIsHidenType")]
        Hide,
    }
}
