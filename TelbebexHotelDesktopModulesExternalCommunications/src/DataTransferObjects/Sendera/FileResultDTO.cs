using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.Sendera
{
    /// <summary>
    /// Represents file result data transfer object
    /// </summary>
    internal class FileResultDTO
    {
        /// <summary>
        /// Gets or sets file ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets file name
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets partner name
        /// </summary>
        public string PartnerName { get; set; }

        /// <summary>
        /// Gets or sets file extension
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets file size
        /// </summary>
        public string FileSize { get; set; }

        /// <summary>
        /// Gets or sets data files
        /// </summary>
        public string DataFiles { get; set; }

        /// <summary>
        /// Gets or sets file upload date
        /// </summary>
        public DateTime UploadDate { get; set; }

        /// <summary>
        /// Gets or sets company identifier
        /// </summary>
        public int CompanyId { get; set; }

        /// <summary>
        /// Gets or sets sender email
        /// </summary>
        public string SenderEmail { get; set; }

        /// <summary>
        /// Gets or sets uploaded file additional data
        /// </summary>
        public UploadedFileAdditionalDataDto UploadedFileAdditionalData { get; set; }
    }
}
