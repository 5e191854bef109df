namespace Telbebex.Core.Common
{
    /// <summary>
    /// Levels of the user roles tree.
    /// </summary>
    public static class UserRole
    {
        /// <summary>
        /// The administrators role is the root of the tree.
        /// </summary>
        public const int Administrator = 0;
    }
}
