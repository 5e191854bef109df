namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// Addresses and image of HotelRunner.
    /// </summary>
    public interface IHotelRunnerService
    {
        /// <summary>
        /// Gets the address of the API component for the property's token and id.
        /// </summary>
        string GenerateRequestURL(string component, string token, string id);

        /// <summary>
        /// Gets the HotelRunner logo, or null.
        /// </summary>
        byte[] GetIconImage();
    }
}
