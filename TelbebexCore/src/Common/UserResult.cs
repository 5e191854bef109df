namespace Telbebex.Core.Common
{
    /// <summary>
    /// Result from window with option
    /// </summary>
    public enum UserResult
    {
        /// <summary>
        /// None is 0, the value when the window closed without a choice.
        /// </summary>
        None,
        Ok,
        Cancel,
        Yes, 
        No   
    }
}
