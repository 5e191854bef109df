namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.MobileNotification
{
    /// <summary>
    /// Represents data transfer object for expo push details
    /// </summary>
    public class ExpoPushDetails
    {
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets the expo push token.
        /// </summary>
        public string ExpoPushToken { get; set; }
    }
}
