/*
 * Lists the kinds of value an attribute can hold, and ties each kind to a resource key for its
 * display text.
 */
using System;

namespace Telbebex.Core.Common
{
    /// <summary>
    /// Types of attributes.
    /// </summary>
    public enum AttributeType
    {
        /// <summary>
        /// Members have no explicit numbers, so String is 0 and List is 4, and reordering them
        /// changes these numbers.
        /// </summary>
        [DisplayString(ResourceKey = "strAttributeTypeString")]
        String,
        [DisplayString(ResourceKey = "strAttributeTypeDecimal")]
        Decimal,
        [DisplayString(ResourceKey = "strAttributeTypeBool")]
        Bool,
        [DisplayString(ResourceKey = "strAttributeTypeDateTime")]
        DateTime,
        [DisplayString(ResourceKey = "strAttributeTypeList")]
        List
    }
}
