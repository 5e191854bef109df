namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.TVSystem
{
    /// <summary>
    /// Room data transfer object
    /// </summary>
    public class RoomDTO
    {
        /// <summary>
        /// Gets or sets unique identifier for the room
        /// </summary>
        public int RoomId { get; set; }

        /// <summary>
        /// Gets or sets number of the room
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets titular of the room
        /// </summary>
        public string Titular { get; set; }

        /// <summary>
        /// Gets or sets guest language
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets reservation title for the room
        /// </summary>
        public string Title { get; set; }
    }
}
