/*
 * Holds a shared numeric formatting constant.
 */
namespace Telbebex.Core.Common.Constants
{
    public class SystemFormatConstants
    {
        /// <summary>
        /// The number of decimal places, 2.
        /// </summary>
        public const int TwoSymbolDecimalFormat = 2;
    }
}
