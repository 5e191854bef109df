namespace Telbebex.Core.Common
{
    /// <summary>
    /// Level of error
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// Used when message is information
        /// </summary>
        NoError = 0,
        /// <summary>
        /// Used when message is warning
        /// </summary>
        Noncritical = 1,
        /// <summary>
        /// Used then problems are actual errors
        /// </summary>
        Critical = 2
    }
}
