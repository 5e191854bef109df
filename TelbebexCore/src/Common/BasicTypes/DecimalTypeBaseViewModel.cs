namespace Telbebex.Core.Common.BasicTypes
{
    /// <summary>
    /// A decimal attribute. Parsing and validation go through the current culture.
    /// </summary>
    public class DecimalTypeBaseViewModel : BasicTypeViewModel<decimal>
    {
        /// <summary>
        /// Gets the view model type.
        /// </summary>
        public override AttributeType AttributeType
        {
            get { return AttributeType.Decimal; }
        }

        /// <summary>
        /// Parses a string value.
        /// </summary>
        public override decimal ParseValue(string value)
        {
            // Null or empty gives 0. Any other unparsable text throws FormatException.
            return string.IsNullOrEmpty(value) ? decimal.Zero : decimal.Parse(value);
        }

        /// <summary>
        /// Tries to parse an object value.
        /// </summary>
        public override bool TryParseValue(object value, out decimal result)
        {
            result = default(decimal);

            // Round-trips through ToString with the current culture, so a value formatted under
            // another culture can fail here.
            return value != null && decimal.TryParse(value.ToString(), out result);
        }
    }
}
