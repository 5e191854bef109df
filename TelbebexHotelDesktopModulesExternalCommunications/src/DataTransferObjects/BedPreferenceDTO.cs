using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
	/// <summary>
	/// A DTO class containing data about the bed type ID
	/// that the client has specified when creating a booking.
	/// </summary>
    public class BedPreferenceDTO : IBedPreference
    {
		/// <summary>
		/// Gets or sets the bed type id (foreign key to the external web application).
		/// </summary>
		[JsonProperty("bed_type_id")]
		public string ExternalBedTypeId { get; set; }

		/// <summary>
		/// The local bed type id read from "ext_bed_id"; it is nullable, so a booking may carry no
		/// local match, unlike the string id that comes from the channel.
		/// </summary>
		[JsonProperty("ext_bed_id")]
		public int? BedTypeId { get; set; }

		/// <summary>
		/// Gets or sets the amount of beds to be preferred of specified <see cref="BedTypeId"/> type.
		/// </summary>
		[JsonProperty("qty")]
		public int Quantity { get; set; }
    }
}
