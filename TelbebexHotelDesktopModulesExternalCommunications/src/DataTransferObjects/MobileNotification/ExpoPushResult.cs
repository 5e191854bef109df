namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.MobileNotification
{
    /// <summary>
    /// Represents data transfer object for expo push result
    /// </summary>
    public class ExpoPushResult
    {
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        public ExpoPushDetails Details { get; set; }
    }
}
