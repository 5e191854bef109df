/*
 * Maps payment type text to PaymentTypeType: "bank" gives BankTransfer, while "cash" and any other
 * value, including null, give Cash.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Helpers;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers
{
	public class PaymentTypeConverter : IPaymentTypeConverter
	{
		public PaymentTypeType GetPaymentType(string type)
		{
			switch (type)
			{
				case "cash":
					return PaymentTypeType.Cash;
				case "bank":
					return PaymentTypeType.BankTransfer;
				default:
					return PaymentTypeType.Cash;
			}
		}
	}
}
