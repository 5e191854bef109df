namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// A link to a hotel TV system.
    /// </summary>
    public interface ITVSystemBaseService
    {
        /// <summary>
        /// Gets the address that gives a login token.
        /// </summary>
        string GetTokenRequest();

        /// <summary>
        /// Gets the address that gives a session for the user and password.
        /// </summary>
        string GetSessionIdRequest(string user, string password);
    }
}
