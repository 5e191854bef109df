/*
 * Identifies the application modules, numbered 1 to 11, each with a resource key for its display
 * name.
 */
namespace Telbebex.Core.Common
{
    /// <summary>
    /// Types of application modules.
    /// </summary>
    /// <remarks>Document, users, check and customer logs can not be localized. Knowledge bases are in English.</remarks>
    public enum ModuleTypeEnum
    {
        /// <summary>
        /// No member is 0, so default(ModuleTypeEnum) does not name any module.
        /// </summary>
        [DisplayString(ResourceKey = "strOperationModule")]
        Operation = 1,
        [DisplayString(ResourceKey = "strDocumentsModule")]
        Documents = 2,
        [DisplayString(ResourceKey = "strUsersModule")]
        Users = 3,
        [DisplayString(ResourceKey = "strCompaniesModule")]
        Companies = 4,
        [DisplayString(ResourceKey = "strRoomsModule")]
        Rooms = 5,
        [DisplayString(ResourceKey = "strCustomersModule")]
        Customers = 6,
        [DisplayString(ResourceKey = "strServicesModule")]
        Services = 7,
        [DisplayString(ResourceKey = "strDataExchangeModule")]
        DataExchange = 8,
        [DisplayString(ResourceKey = "strOperationDetailModule")]
        OperationDetail = 9,
        /// <summary>
        /// Resource keys are looked up by their exact text, so this key must match its resource
        /// entry exactly as written.
        /// </summary>
        [DisplayString(ResourceKey = "strPaymentDocumentDetaillModule")]
        PaymentDocumentDetail = 10,
        /// <summary>
        /// Payment uses the general payments key rather than a key ending in Module like the
        /// others.
        /// </summary>
        [DisplayString(ResourceKey = "strPayments")]
        Payment = 11
    }
}
