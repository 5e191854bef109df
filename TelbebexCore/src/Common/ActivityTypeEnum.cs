namespace Telbebex.Core.Common
{
    /// <summary>
    /// Types of activities
    /// </summary>
    /// <remarks>Can not be localized. Knowledge bases are in English.</remarks>
    public enum ActivityTypeEnum
    {
        /// <summary>
        /// Stored as fixed numbers starting at 1. Renumbering changes the meaning of existing
        /// records.
        /// </summary>
        [DisplayString(ResourceKey = "strLogIn")]
        LogIn = 1,
        [DisplayString(ResourceKey = "strLogOut")]
        LogOut = 2,
        [DisplayString(ResourceKey = "strReversal")]
        Reversal = 3,
        [DisplayString(ResourceKey = "strCancellation")]
        Cancellation = 4,
        /// <summary>
        /// The first letter of this identifier is not the Latin E, so code must reference the
        /// member exactly as written.
        /// </summary>
        [DisplayString(ResourceKey = "strEdit")]
        Еdit = 5,
        [DisplayString(ResourceKey = "strAdd")]
        Add = 6,
        [DisplayString(ResourceKey = "strMoveRoom")]
        MoveRoom = 7,
    }
}
