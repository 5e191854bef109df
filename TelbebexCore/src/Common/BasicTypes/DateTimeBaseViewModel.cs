using System;
namespace Telbebex.Core.Common.BasicTypes
{
    /// <summary>
    /// A date attribute that may be empty. Parsing uses the current culture.
    /// </summary>
    public class DateTimeBaseViewModel : BasicTypeViewModel<DateTime?>
    {
        /// <summary>
        /// Gets the view model type.
        /// </summary>
        public override AttributeType AttributeType
        {
            get { return AttributeType.DateTime; }
        }

        /// <summary>
        /// Parses a string value.
        /// </summary>
        public override DateTime? ParseValue(string value)
        {
            // Null or empty gives no date. Unparsable text throws FormatException.
            return string.IsNullOrEmpty(value) ? null : new DateTime?(DateTime.Parse(value));
        }

        /// <summary>
        /// Tries to parse an object value.
        /// </summary>
        public override bool TryParseValue(object value, out DateTime? result)
        {
            if (value == null)
            {
                // A missing date is valid and stays null.
                result = null;
                return true;
            }

            DateTime parsedValue;
            bool parsingResult = DateTime.TryParse(value.ToString(), out parsedValue);
            // On failure the result is DateTime.MinValue, not null, so callers must check the
            // return value.
            result = parsedValue;
            return parsingResult;
        }
    }
}
