namespace Telbebex.Core.Common
{
    /// <summary>
    /// Status identifiers of users.
    /// </summary>
    public static class UserStatus
    {
        /// <summary>
        /// A user in use.
        /// </summary>
        public const int Active = (int)StatusCodeId.Current;
    }
}
