/*
 * Holds the string names that price rules use for their fields and actions, so every caller shares
 * the same spelling.
 */
namespace Telbebex.Core.Common.Constants
{
    public static class PriceRulesFieldsBase
    {
        public const string CalendarDate = "calendar_date";

        public const string DayOfWeek = "day_of_week";

        /// <summary>
        /// Unlike the other field names, this one is PascalCase rather than snake_case.
        /// </summary>
        public const string PriceValue = "PriceValue";

        public const string TotalAmount = "total_amount";

        public static class Actions
        {
            public const string Custom = "Custom";

            public const string SendEmail = "SendEmail";

            public const string PlayFile = "PlayFile";
        }
    }
}
