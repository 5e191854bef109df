/*
 * VAT group entity with a rate value, flags and an optional accounting operation. DisplayName
 * turns the operation's identifier into a label. It looks up the member named by the identifier's
 * text on the identifier's type and reads a DisplayStringAttribute from that member. Keys starting
 * with "str" go through Translator, and any failure falls back to the VAT value.
 */
namespace Telbebex.Core.Models
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using Common;
    using Infrastructure;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract]
    public class VatGroup : IModel.IVatGroup
    {
        [DataMember]
        public int VatGroupId { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public decimal Value { get; set; }
        [DataMember]
        public bool IsDeleted { get; set; }
        [DataMember]
        public int? Priority { get; set; }

        public bool IsInitial { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Nullable, so a group may have no accounting operation; the ForeignKey below ties the
        /// navigation to this column.
        /// </summary>
        public int? AccountingOperationId { get; set; }

        [ForeignKey("AccountingOperationId")]
        public virtual AccountingOperation AccountingOperation { get; set; }

        IModel.IAccountingOperation IModel.IVatGroup.AccountingOperation
        {
            get { return this.AccountingOperation; }
            // An IAccountingOperation of another type is stored as null.
            set { this.AccountingOperation = value as Models.AccountingOperation; }
        }

        /// <summary>
        /// Gets or sets the display string for value of the accounting operation.
        /// </summary>
        [NotMapped]
        public string DisplayName
        {
            get
            {
                // The whole lookup sits in a try block. Any exception ends in the numeric
                // fallback, for example when no member matches the identifier text and
                // FirstOrDefault gives null.
                try
                {
                    // With no AccountingOperation, the null-conditional chain yields null and the
                    // code goes straight to the fallback.
                    var displayAttributes = this.AccountingOperation?.Identifier.GetType().GetMember(this.AccountingOperation.Identifier.ToString()).FirstOrDefault().GetCustomAttributes(false);
                    if (displayAttributes != null && displayAttributes.Any())
                    {
                        // Only the first DisplayStringAttribute found decides the result; other
                        // attributes are skipped.
                        foreach (var da in displayAttributes)
                        {
                            if (da is DisplayStringAttribute displayString)
                            {
                                // Keys beginning with "str" are treated as resource keys and
                                // translated; any other key is shown as it stands.
                                if (displayString.ResourceKey.StartsWith("str"))
                                {
                                    return Translator.GetString(displayString.ResourceKey);
                                }
                                else
                                {
                                    return displayString.ResourceKey;
                                }
                            }
                        }
                    }
                    // The fallback formats Value with two decimals in the current culture; for
                    // example, 20 gives "20.00" and 9.5 gives "9.50".
                    return this.Value.ToString("0.00");
                }
                catch
                {
                    return this.Value.ToString("0.00");
                }
            }
            // Assignments are ignored; the label is always computed on read.
            set { }
        }
    }
}
