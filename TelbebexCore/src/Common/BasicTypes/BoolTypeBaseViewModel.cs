namespace Telbebex.Core.Common.BasicTypes
{
    /// <summary>
    /// A boolean attribute. A missing text counts as false.
    /// </summary>
    public class BoolTypeBaseViewModel : BasicTypeViewModel<bool>
    {
        /// <summary>
        /// Gets the view model type.
        /// </summary>
        public override AttributeType AttributeType
        {
            get { return AttributeType.Bool; }
        }

        /// <summary>
        /// Parses a string value.
        /// </summary>
        public override bool ParseValue(string value)
        {
            // Null or empty gives false. Text other than "True" or "False", in any case, throws.
            return !string.IsNullOrEmpty(value) && bool.Parse(value);
        }

        /// <summary>
        /// Tries to parse an object value.
        /// </summary>
        public override bool TryParseValue(object value, out bool result)
        {
            // Null is accepted as false and reported as a successful parse.
            if (value == null)
            {
                result = false;
                return true;
            }

            return bool.TryParse(value.ToString(), out result);
        }
    }
}
