/*
 * Tests ValidatorService's EGN and VAT-code checks and ValidationHelper.IsEmail on accepted and
 * rejected inputs.
 */
using System;
using Telbebex.Core.Helpers;
using Telbebex.Core.Services;
using Xunit;

namespace Telbebex.Tests.Core
{
    public class ValidatorTests
    {
        private readonly ValidatorService validator = new ValidatorService();

        [Theory]
        [InlineData("7501020050", 1975, 1, 2)]  // check digit from a remainder of 10 is 0
        [InlineData("8523150043", 1885, 3, 15)] // month + 20: born in the 1800s
        [InlineData("0542151235", 2005, 2, 15)] // month + 40: born in the 2000s
        public void EgnGivesTheBirthDate(string egn, int year, int month, int day)
        {
            // The date comes from digit pairs as year, month, day. For 7501020050 that is 75, 01,
            // 02, giving 1975-01-02. For 8523150043 the month is 23 - 20 = 3 in 1885, and for
            // 0542151235 it is 42 - 40 = 2 in 2005.
            Assert.True(validator.ValidateEgn(egn, out DateTime birthdate));
            Assert.Equal(new DateTime(year, month, day), birthdate);
        }

        [Theory]
        [InlineData("7501020017")] // wrong check digit
        [InlineData("7513020018")] // no 13th month
        [InlineData("75010200a8")]
        [InlineData("750102001")]
        public void BadEgnIsRejected(string egn)
        {
            // This overload reports only validity. The cases cover a letter among the digits and a
            // nine-digit string.
            Assert.False(validator.ValidateEgn(egn));
        }

        [Fact]
        public void VatCodeStartsWithTwoLetters()
        {
            // Two leading letters are needed. Digits alone fail, and so does a single letter that
            // is too short to hold two.
            Assert.True(validator.IsVatCode("BG123456789"));
            Assert.False(validator.IsVatCode("123456789"));
            Assert.False(validator.IsVatCode("B"));
        }

        [Theory]
        [InlineData("ivan.petrov@hotel-sofia.bg", true)]
        [InlineData("office@[192.168.1.10]", true)]
        [InlineData("ivan@hotel", false)]
        [InlineData(null, false)]
        public void EmailIsChecked(string email, bool valid)
        {
            // A domain with no dot fails, a bracketed IP literal passes, and null returns false
            // rather than throwing.
            Assert.Equal(valid, ValidationHelper.IsEmail(email));
        }
    }
}
