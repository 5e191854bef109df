namespace Telbebex.Core.Common.BasicTypes
{
    /// <summary>
    /// A string attribute. Every value, null included, parses and validates.
    /// </summary>
    public class StringTypeBaseViewModel : BasicTypeViewModel<string>
    {
        /// <summary>
        /// Gets the view model type.
        /// </summary>
        public override AttributeType AttributeType
        {
            get { return AttributeType.String; }
        }

        /// <summary>
        /// Parses a string value.
        /// </summary>
        public override string ParseValue(string value)
        {
            return value;
        }

        /// <summary>
        /// Tries to parse an object value.
        /// </summary>
        public override bool TryParseValue(object value, out string result)
        {
            // Null stays null and is not turned into an empty string. This method never reports
            // failure.
            result = value == null ? null : value.ToString();

            return true;
        }
    }
}
