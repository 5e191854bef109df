/*
 * Status codes that ChangeFileStatus sends, as their numeric values, to the file exchange service.
 */
namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.SenderaServices
{
    class Enums
    {
        public enum FilesStatusTypes
        {
            Current = 0,
            Downloaded = 1,
            Deleted = 2,
        }
    }
}
