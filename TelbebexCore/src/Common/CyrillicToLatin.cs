/*
 * Transliterates Bulgarian Cyrillic to Latin one character at a time through a lookup table. The
 * table is keyed by lowercase letters, the case of each letter is kept, and other characters pass
 * through unchanged.
 */
namespace Telbebex.Core.Common
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Transliterates Bulgarian Cyrillic text to Latin letters.
    /// </summary>
    public static class CyrillicToLatin
    {
        /// <summary>
        /// Keys are lowercase only, so uppercase input is lowered before lookup; some letters map
        /// to several Latin letters, e.g. 'щ' to "sht".
        /// </summary>
        private static readonly Dictionary<char, string> Letters = new Dictionary<char, string>
        {
            { 'а', "a" }, { 'б', "b" }, { 'в', "v" }, { 'г', "g" }, { 'д', "d" }, { 'е', "e" },
            { 'ж', "zh" }, { 'з', "z" }, { 'и', "i" }, { 'й', "y" }, { 'к', "k" }, { 'л', "l" },
            { 'м', "m" }, { 'н', "n" }, { 'о', "o" }, { 'п', "p" }, { 'р', "r" }, { 'с', "s" },
            { 'т', "t" }, { 'у', "u" }, { 'ф', "f" }, { 'х', "h" }, { 'ц', "ts" }, { 'ч', "ch" },
            { 'ш', "sh" }, { 'щ', "sht" }, { 'ъ', "a" }, { 'ь', "y" }, { 'ю', "yu" }, { 'я', "ya" }
        };

        /// <summary>
        /// Translates the Cyrillic letters of the text; other characters stay as they are.
        /// </summary>
        public static string Translate(this string text)
        {
            // Null and empty input come back unchanged, so the extension can be called on a null
            // string.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var result = new StringBuilder(text.Length);
            foreach (char letter in text)
            {
                if (Letters.TryGetValue(char.ToLowerInvariant(letter), out string latin))
                {
                    // Only the first Latin letter is raised, so 'Ж' becomes "Zh", not "ZH".
                    result.Append(char.IsUpper(letter) ? char.ToUpperInvariant(latin[0]) + latin.Substring(1) : latin);
                }
                else
                {
                    // Digits, punctuation and Cyrillic letters absent from the table are copied as
                    // they are.
                    result.Append(letter);
                }
            }

            return result.ToString();
        }
    }
}
