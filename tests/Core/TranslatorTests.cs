/*
 * Tests Translator lookups. The order checked is product XML over shared XML, shared XML over
 * built-in resources, and a marker for unknown keys.
 */
using System.Globalization;
using System.Xml.Linq;
using Telbebex.Core.Infrastructure;
using Xunit;

namespace Telbebex.Tests.Core
{
    public class TranslatorTests
    {
        public TranslatorTests()
        {
            // xUnit builds a new instance for each test, so the static Translator.Current is set
            // up again before each one.
            Translator.Current.InitProductResourceType();
        }

        [Fact]
        public void TranslatesAKeyAndMarksAMissingOne()
        {
            // An unknown key returns itself followed by " is missing!" rather than null or an
            // exception.
            Assert.Equal("Add", Translator.GetString("strAdd"));
            Assert.Equal("strNoSuchKey is missing!", Translator.GetString("strNoSuchKey"));
        }

        [Fact]
        public void ProductXmlOverridesSharedXmlWhichOverridesResources()
        {
            // strAdd is in both dictionaries, while strApply is only in the shared 'All' one. The
            // Hotel entry spells its language 'DE-de', and the assert below still expects it to
            // match de-DE.
            Translator.Current.InitXmlDictionaryElements("Hotel", XDocument.Parse(
                "<TranslationDictionaries>" +
                "<Dictionary Product='All'>" +
                "<Data Key='strAdd'><Values><Value Lang='de-DE'>Dazu</Value></Values></Data>" +
                "<Data Key='strApply'><Values><Value Lang='de-DE'>Anwenden</Value></Values></Data></Dictionary>" +
                "<Dictionary Product='Hotel'>" +
                "<Data Key='strAdd'><Values><Value Lang='DE-de'>Hinzufügen</Value></Values></Data></Dictionary>" +
                "</TranslationDictionaries>"));
            var german = new CultureInfo("de-DE");

            Assert.Equal("Hinzufügen", Translator.GetString("strAdd", german));
            Assert.Equal("Anwenden", Translator.GetString("strApply", german));
            // strAttention is in neither XML dictionary, so the German lookup falls back to the
            // resource text.
            Assert.Equal("Attention", Translator.GetString("strAttention", german));
        }
    }
}
