/*
 * Holds OCR string constants: the production and testing upload endpoints, the token endpoint, and
 * the message for a missing or unreadable input file.
 */
namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments
{
	internal class Constants
	{
		public const string TWOPARTS_OCR_API_URL = "https://ocr-prod.example/home/UploadIdFiles";
		public const string TWOPARTS_OCR_API_URL_TESTING = "http://ocr-test.example/home/UploadFiles";
		public const string TOKEN_OCR_URL = "https://login.microsoftonline.com/YOUR_TENANT_ID/oauth2/v2.0/token";
		public const string NON_EXISTENT_File = "The file provided for OCR does not exist or cannot be accessed";
	}
}
