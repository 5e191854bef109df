/*
 * Checks ten-digit EGN values and VAT-style codes. ValidateEgn reads a birth date from the first
 * six digits, where the month field also encodes the century. It then compares the last digit with
 * a weighted checksum of the first nine. The single-argument overload discards the date.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Services;
using System;
using System.Linq;

namespace Telbebex.Core.Services
{
    /// <summary>
    /// Service for checking if a property is correct.
    /// </summary>
    /// <seealso cref="IValidatorService" />
    public class ValidatorService : IValidatorService, IObfuscatable
    {
        /// <summary>
        /// <see cref="IValidatorService.ValidateEgn(String, out DateTime)"/>
        /// </summary>
        public bool ValidateEgn(String egn, out DateTime birthdate)
        {
            // birthdate is MinValue whenever no date can be read, since TryParse also resets it on
            // failure; when only the checksum fails, it still holds the parsed date.
            birthdate = DateTime.MinValue;
            if (String.IsNullOrEmpty(egn))
            {
                return false;
            }

            if (egn.Length != 10)
            {
                return false;
            }

            double testDouble;
            // TryParse alone would accept signs or a decimal point, so the digits-only check is
            // needed as well.
            if (!Double.TryParse(egn, out testDouble) || !egn.All(Char.IsDigit))
            {
                return false;
            }

            int[] weights = { 2, 4, 8, 5, 10, 9, 7, 3, 6 };
            String validatorDateStr = String.Empty;

            int year = Int16.Parse(egn.Substring(0, 2));
            int month = Int32.Parse(egn.Substring(2, 2));
            int day = Int32.Parse(egn.Substring(4, 2));

            // The month offset encodes the century: over 40 means the 2000s, over 20 the 1800s,
            // otherwise the 1900s. Example: digits 0145 give month 5 of 2001.
            if (month > 40)
            {
                // The string is built month-day-year to match the invariant culture's month-first
                // order, so an impossible date such as month 13 or 31 February fails the parse.
                validatorDateStr = (month - 40).ToString() + "-" + day.ToString() + "-" + (year + 2000).ToString();
            }
            else
            {
                if (month > 20)
                {
                    validatorDateStr = (month - 20).ToString() + "-" + day.ToString() + "-" + (year + 1800).ToString();
                }
                else
                {
                    validatorDateStr = month.ToString() + "-" + day.ToString() + "-" + (year + 1900).ToString();
                }
            }

            if (!DateTime.TryParse(validatorDateStr, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out birthdate))
            {
                return false;
            }

            int checker = Int32.Parse(egn.Substring(9, 1));

            int sum = 0;
            int c = 0;
            for (int i = 0; i < 9; i++)
            {
                sum += Int32.Parse(egn.Substring(i, 1)) * weights[i];
            }

            // Example: 7501010010 weighs to 14+20+0+5+0+9+0+0+6 = 54, and 54 mod 11 = 10, which
            // becomes 0 and matches the last digit.
            c = sum % 11;
            if (c == 10)
            {
                c = 0;
            }

            if (checker == c)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// <see cref="IValidatorService.ValidateEgn(String)"/>
        /// </summary>
        public bool ValidateEgn(String egn)
        {
            DateTime tmp;
            return ValidateEgn(egn, out tmp);
        }

        /// <summary>
        /// <see cref="IValidatorService.IsVatCode(string)"/>
        /// </summary>
        public bool IsVatCode(string code)
        {
            if (code.Length < 2)
            {
                return false;
            }

            // Only the first two characters are checked, and both must be letters: AB123 passes,
            // A1234 fails.
            return code.Substring(0, 2).Cast<char>().All(ch => Char.IsLetter(ch));
        }
    }
}
