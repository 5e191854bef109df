using System.Threading.Tasks;

namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// The images of the booking sources Quendoo names.
    /// </summary>
    public interface IQuendooImagesService
    {
        /// <summary>
        /// Gets the image of the booking source OTA code; a one-byte array when there is none.
        /// </summary>
        Task<byte[]> GetImageByCode(string code);
    }
}
