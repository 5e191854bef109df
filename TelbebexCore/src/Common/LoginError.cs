namespace Telbebex.Core.Common
{
    /// <summary>
    /// To check about error during login process
    /// </summary>
    public enum LoginError
    {
        /// <summary>
        /// Zero means a successful login. The other values name the reason it was refused.
        /// </summary>
        NoError = 0,
        PasswordOrUserIncorrect = 1,
        InvalidTimeLogin = 2
    }
}
