using Telbebex.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments
{
	/// <summary>
	/// A model holding data that has been read from the image of a Bulgarian ID card.
	/// </summary>
	/// <seealso cref="Telbebex.Hotel.Core.Interfaces.Model.IOCRIdentityCardData" />
	public class ReadedDocumentData : IOCRIdentityCardData
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		[JsonProperty("Name")]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the surname.
		/// </summary>
		/// <value>
		/// The surname.
		/// </value>
		[JsonProperty("Surname")]
		public string Surname { get; set; }

		/// <summary>
		/// Gets or sets the family name.
		/// </summary>
		/// <value>
		/// The family name.
		/// </value>
		[JsonProperty("FamilyName")]
		public string FamilyName { get; set; }

		/// <summary>
		/// Gets or sets the card number.
		/// </summary>
		/// <value>
		/// The card number.
		/// </value>
		[JsonProperty("CardNumber")]
		public string CardNumber { get; set; }

		/// <summary>
		/// Gets or sets EGN.
		/// Earza Grajdanski Nomer (EGN) is personalal identification number,
		/// which Bulgarian citizens hold.
		/// </summary>
		/// <value>
		/// EGN.
		/// </value>
		[JsonProperty("EGN")]
		public string EGN { get; set; }

		/// <summary>
		/// Gets or sets the document expiry date.
		/// </summary>
		/// <value>
		/// The expiry date.
		/// </value>
		[JsonProperty("ExpiryDate")]
		public string ExpiryDate { get; set; }

		/// <summary>
		/// Gets or sets the birth date.
		/// </summary>
		/// <value>
		/// The birth date.
		/// </value>
		[JsonProperty("BirthDate")]
		public string BirthDate { get; set; }
	}
}
