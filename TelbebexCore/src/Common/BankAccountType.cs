namespace Telbebex.Core.Common
{
    /// <summary>
    /// Types of bank accounts.
    /// </summary>
    /// <remarks>Can not be localized. Knowledge bases are in English.</remarks>
    public enum BankAccountType
    {
        /// <summary>
        /// Explicit values, with None as 0, the default for an unset field. Keep the numbers stable
        /// because they may be stored.
        /// </summary>
        [DisplayString(ResourceKey = "strBankAccountTypeNone")]
        None = 0,
        [DisplayString(ResourceKey = "strBankAccountTypePaymentAccount")]
        PaymentAccount = 1,
        [DisplayString(ResourceKey = "strBankAccountTypeCredit")]
        Credit = 2,
        [DisplayString(ResourceKey = "strBankAccountTypeCardAccount")]
        CardAccount = 3,
        /// <summary>
        /// This is the last value. A new type takes the next number.
        /// </summary>
        [DisplayString(ResourceKey = "strBankAccountTypePayPalAccount")]
        PayPalAccount = 4,
    }
}
