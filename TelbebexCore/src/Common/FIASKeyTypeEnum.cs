namespace Telbebex.Core.Common
{
    /// <summary>
    /// Types of hotel cards.
    /// </summary>
    /// <remarks>Can not be localized. Knowledge bases are in English.</remarks>
    public enum FIASKeyTypeEnum
    {
        /// <summary>
        /// Explicit values. Default is 3, not 0, so a zero-initialised field reads as NewKey.
        /// </summary>
        NewKey = 0,
        DuplicateKey = 1,
        OneShotKey = 2,
        Default = 3
    }
}
