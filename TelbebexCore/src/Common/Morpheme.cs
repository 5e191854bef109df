namespace Telbebex.Core.Common
{
    /// <summary>
    /// Enum describing the part set of display from full number
    /// </summary>
    public enum Morpheme
    {
        /// <summary>
        /// Zero means no part of the number is selected. Left and Right pick the side shown.
        /// </summary>
        [DisplayString(ResourceKey = "strMorphemeNone")]
        None = 0,
        [DisplayString(ResourceKey = "strMorphemeLeft")]
        Left = 1,
        [DisplayString(ResourceKey = "strMorphemeRight")]
        Right = 2,
    }
}
