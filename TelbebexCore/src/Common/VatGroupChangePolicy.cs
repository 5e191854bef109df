namespace Telbebex.Core.Common
{
    /// <summary>
    /// Policies for the VAT group of overnights when the VAT group changes
    /// </summary>
    public enum VatGroupChangePolicy
    {
        /// <summary>
        /// Implicit values from 0. Reordering swaps which policy a stored value selects.
        /// </summary>
        [DisplayString(ResourceKey = "strChangeOvernightsVatGroup")]
		ChangeOvernightsVatGroup,
        [DisplayString(ResourceKey = "strKeepOvernightsVatGroup")]
        KeepOvernightsVatGroup
    }
}
