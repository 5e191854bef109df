/*
 * Maps VAT categories, numbered 1 to 18, to the exact Bulgarian texts used when these values are
 * written to or read from XML in the urn:Transfer namespace.
 */
using System.Xml.Serialization;

namespace Telbebex.Core.Common
{
    /// <summary>
    /// XmlSerializer writes each member as its XmlEnum text, not its name or number, so these
    /// strings must stay unchanged for existing XML to read back. No member is 0, so
    /// default(VatTerm) names none of them.
    /// </summary>
    [XmlType(Namespace = "urn:Transfer")]
    public enum VatTerm
    {
        /// <summary>
        /// Each identifier is its XmlEnum text with spaces and punctuation removed; for example,
        /// the text for value 9 becomes Доставкипочл82ал25.
        /// </summary>
        [XmlEnum("Вътрешен оборот")]
        Вътрешеноборот = 1,
        [XmlEnum("Получени доставки, ВОП с право на ПДК")]
        ПолученидоставкиВОПсправонаПДК = 2,
        [XmlEnum("Получени доставки по чл.82 и без право на ДК")]
        Полученидоставкипочл82ибезправонаДК = 3,
        [XmlEnum("Получени доставки, ВОП с право на ЧДК")]
        ПолученидоставкиВОПсправонаЧДК = 4,
        [XmlEnum("Годишна корекция, чл. 73, ал. 8 и чл. 147, ал. 3")]
        Годишнакорекциячл73ал8ичл147ал3 = 5,
        [XmlEnum("Придобиване при тристранни операции")]
        Придобиванепритристранниоперации = 6,
        [XmlEnum("Облагаеми доставки с 20% ДДС")]
        Облагаемидоставкис20ДДС = 7,
        [XmlEnum("Вътрешнообщностни придобивания")]
        Вътрешнообщностнипридобивания = 8,
        [XmlEnum("Доставки по чл. 82, ал. 2-5")]
        Доставкипочл82ал25 = 9,
        [XmlEnum("Начислен данък, предвиден в други случаи")]
        Начисленданъкпредвиденвдругислучаи = 10,
        [XmlEnum("Облагаеми доставки с 7/9% ДДС")]
        Облагаемидоставкис79ДДС = 11,
        [XmlEnum("Облагаеми доставки с 0% ДДС")]
        Облагаемидоставкис0ДДС = 12,
        [XmlEnum("Вътрешнообщностни доставки")]
        Вътрешнообщностнидоставки = 13,
        [XmlEnum("Доставки по чл. 140, 146 и 173")]
        Доставкипочл140146и173 = 14,
        [XmlEnum("Доставки на услуги, чл. 21, ал.2 и чл. 22-24")]
        Доставкинауслугичл21ал2ичл2224 = 15,
        [XmlEnum("Дистанционни продажби по чл. 69, ал. 2")]
        Дистанционнипродажбипочл69ал2 = 16,
        /// <summary>
        /// This is the only member with a display string, and its resource key is itself readable
        /// text rather than a str-prefixed key.
        /// </summary>
        [XmlEnum("Освободени доставки и освободени ВОП")]
        [DisplayString(ResourceKey = "0% Освободени доставки/ВОП")]
        ОсвободенидоставкииосвободениВОП = 17,
        [XmlEnum("Доставки в тристранни операции")]
        Доставкивтристранниоперации = 18
    }
}
