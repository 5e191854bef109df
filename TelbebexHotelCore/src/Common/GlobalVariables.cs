using System.Globalization;

namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Values shared by the whole program.
    /// </summary>
    public static class GlobalVariables
    {
        /// <summary>
        /// The decimal separator of the current culture, so that a number rewritten with it
        /// parses under Convert.ToDecimal.
        /// </summary>
        public static string seperator
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        /// <summary>
        /// The two-letter code of the country the program starts in.
        /// </summary>
        public static string StartUpCountry { get; set; } = "bg";

        /// <summary>
        /// The culture the Web API's messages are translated into.
        /// </summary>
        public static CultureInfo APIStartUpCulture { get; set; } = CultureInfo.CurrentCulture;
    }
}
