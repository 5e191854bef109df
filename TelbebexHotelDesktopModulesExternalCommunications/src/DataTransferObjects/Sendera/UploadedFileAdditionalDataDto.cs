namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.Sendera
{
    /// <summary>
    /// Represents uploaded file additional data data transfer object
    /// </summary>
    internal class UploadedFileAdditionalDataDto
    {
        /// <summary>
        /// Gets or sets unique identifier of the entity
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets description of the uploaded file.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets identifier of the document type
        /// </summary>
        public int DocumentTypeId { get; set; }

        /// <summary>
        /// Gets or sets identifier of the payment type.
        /// </summary>
        public int PaymentTypeId { get; set; }
    }
}
