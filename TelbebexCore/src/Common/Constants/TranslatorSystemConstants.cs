/*
 * Holds resource keys for the date, time, separator and decimal format strings, to be looked up
 * through the translator.
 */
namespace Telbebex.Core.Common.Constants
{
    public class TranslatorSystemConstants
    {
        public const string ShortDateFormat = "sysDateShortFormat";
        public const string ShortTimeFormat = "sysTimeShortFormat";
        public const string DateSeparator = "sysDateSeparator";
        public const string DecimalFormatTemplate = "sysDecimalStringFormat";
    }
}
