using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments
{
	/// <summary>
	/// A data model representing the reply (for success) when authenticating for the OCR library of Azure.
	/// </summary>
	public class AuthenticationToken
	{
		/// <summary>
		/// Gets or sets the access token to be used with further communication with Azure.
		/// Retrieved from the reply.
		/// </summary>
		[JsonProperty("access_token")]
		public string AccessToken { get; set; }

		/// <summary>
		/// Gets or sets the token type.
		/// </summary>
		[JsonProperty("token_type")]
		public string TokenType { get; set; }

		/// <summary>
		/// Gets or sets the expiry in seconds.
		/// When to chage the access token for authenticating.
		/// </summary>
		[JsonProperty("expires_in")]
		public int ExpiresIn { get; set; }

		/// <summary>
		/// Gets or sets the extended expiry in seconds.
		/// </summary>
		[JsonProperty("ext_expires_in")]
		public int ExtExpiresIn { get; set; }
	}
}
