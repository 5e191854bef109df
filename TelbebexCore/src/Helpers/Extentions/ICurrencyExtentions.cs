using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Models;

namespace Telbebex.Core.Helpers.Extentions
{
	public static class ICurrencyExtentions
	{
		const decimal DefaultCurrencyRate = 1.0m;

		/// <summary>
		/// Взимане на текущия курс от валутата.
		/// </summary>
		/// <param name="currency">Валута</param>
		/// <returns>Курс, изтеглен от адреса в UpdateSource. Ако не може да се вземе - стойност по подразбиране 1.0m</returns>
		public static async Task<decimal> GetCurrentCurrencyRateAsync(this ICurrency currency)
		{
			if (currency == null)
				return DefaultCurrencyRate;

			if (!currency.IsUpdateAvailable)
				return DefaultCurrencyRate;

			try
			{
				// The date is appended as yyyy-MM-dd, so UpdateSource must end where a date
				// belongs.
				var responsePost = await WebRequest.Create(currency.UpdateSource + DateTime.Now.ToString("yyyy-MM-dd")).GetResponseAsync() as HttpWebResponse;

				if (responsePost.StatusCode == HttpStatusCode.OK)
				{
					string rate;
					using (var sr = new StreamReader(responsePost.GetResponseStream()))
					{
						rate = await sr.ReadToEndAsync();
					}

					var serializer = new XmlSerializer(typeof(CurrencyToXML));
					var curTOXML = (CurrencyToXML) serializer.Deserialize(new StringReader(rate));

					// A zero Gold value would divide by zero; the default rate is returned
					// instead.
					if (curTOXML.Gold != 0)
					{
						// Rate per unit, e.g. Rate 1.9558 with Gold 1 gives 1.9558; Gold 100 with
						// Rate 195.58 gives 1.9558.
						return curTOXML.Rate / curTOXML.Gold;
					}
				}
			}
			catch (Exception)
			{
			}

			return DefaultCurrencyRate;
		}

		/// <summary>
		/// Обратен курс.
		/// </summary>
		/// <param name="currencyRate"></param>
		/// <returns>Определя обратния курс. В случай, че текущия курс е 0 обратния курс е 0</returns>
		public static decimal GetOppositeRate(this decimal currencyRate)
		{
			if (currencyRate == 0.0m)
				return 0.0m;

			// For example, 1.9558 gives about 0.5113.
			return 1.0m / currencyRate;
		}

	}
}
