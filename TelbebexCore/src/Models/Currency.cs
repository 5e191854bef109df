/*
 * Currency entity with rates, plus XML shapes for reading a currency list. Currency is the stored
 * and data-contract model. CurrencyToXML and ArrayOfCurrency mirror an XML document whose root
 * holds repeated Currency elements, each with code, name, date and rate values in one namespace,
 * for use with XmlSerializer.
 */
namespace Telbebex.Core.Models
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Common;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract]
    public class Currency : IModel.ICurrency
    {
        [DataMember]
        public int CurrencyId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public decimal Rate { get; set; }
        [DataMember]
        public decimal Oppositerate { get; set; }
        [DataMember]
        public string Abbreviation { get; set; }
        [DataMember]
        public Morpheme Morpheme { get; set; }

        public bool IsInitial { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// When non-blank, marks the currency as having an update source; IsUpdateAvailable reads
        /// this.
        /// </summary>
        public string UpdateSource { get; set; }

        /// <summary>
        /// NotMapped keeps this computed flag out of the database schema. It is true for any
        /// non-whitespace UpdateSource, so null, empty or spaces all give false.
        /// </summary>
        [NotMapped]
        public bool IsUpdateAvailable
        {
            get { return !string.IsNullOrWhiteSpace(this.UpdateSource); }
        }
    }

    /// <summary>
    /// Each XmlElement names its element and namespace explicitly, so renaming a property does not
    /// change the XML it reads or writes.
    /// </summary>
    [XmlRoot(ElementName = "Currency", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
    public class CurrencyToXML
    {
        [XmlElement(ElementName = "Code", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public string Code { get; set; }
        [XmlElement(ElementName = "CurrencyName", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public string CurrencyName { get; set; }
        [XmlElement(ElementName = "Date", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public System.DateTime Date { get; set; }
        [XmlElement(ElementName = "Gold", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public decimal Gold { get; set; }
        [XmlElement(ElementName = "ID", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public string ID { get; set; }
        [XmlElement(ElementName = "IsEdit", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public bool IsEdit { get; set; }
        [XmlElement(ElementName = "Oppositerate", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public decimal Oppositerate { get; set; }
        [XmlElement(ElementName = "Rate", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public decimal Rate { get; set; }
        [XmlElement(ElementName = "RateDiff", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public decimal RateDiff { get; set; }
    }

    [XmlRoot(ElementName = "ArrayOfCurrency", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
    public class ArrayOfCurrency
    {
        /// <summary>
        /// XmlElement on a list makes the serializer read each Currency element directly under the
        /// root, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "Currency", Namespace = "http://schemas.datacontract.org/2004/07/Currencies.Models")]
        public System.Collections.Generic.List<CurrencyToXML> Currency { get; set; }
        [XmlAttribute(AttributeName = "i", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string I { get; set; }
        [XmlAttribute(AttributeName = "xmlns")]
        public string Xmlns { get; set; }
    }
}
