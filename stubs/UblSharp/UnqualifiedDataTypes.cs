// Small replacement for the UblSharp package, written from the calls in src/QRAdd/UBLgen.cs.
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace UblSharp.UnqualifiedDataTypes
{
    /// <summary>
    /// Only languageID is kept here, whereas UblSharp's TextType also carries UBL's
    /// languageLocaleID attribute.
    /// </summary>
    public class TextType
    {
        [XmlAttribute] public string languageID { get; set; }
        [XmlText] public string Value { get; set; }

        public static implicit operator TextType(string value) => new TextType { Value = value };
    }

    public class CodeType
    {
        [XmlAttribute] public string name { get; set; }
        [XmlText] public string Value { get; set; }

        public static implicit operator CodeType(string value) => new CodeType { Value = value };
    }

    public class IdentifierType
    {
        [XmlAttribute] public string schemeID { get; set; }
        [XmlText] public string Value { get; set; }

        public static implicit operator IdentifierType(string value) => new IdentifierType { Value = value };
    }

    public class AmountType
    {
        [XmlAttribute] public string currencyID { get; set; }
        [XmlText] public decimal Value { get; set; }
    }

    public class QuantityType
    {
        [XmlAttribute] public string unitCode { get; set; }
        [XmlText] public decimal Value { get; set; }
    }

    public class BinaryObjectType
    {
        [XmlAttribute] public string mimeCode { get; set; }
        [XmlText] public byte[] Value { get; set; }
    }

    public class NumericType
    {
        [XmlText] public decimal Value { get; set; }

        public static implicit operator NumericType(decimal value) => new NumericType { Value = value };
    }

    public class DateType
    {
        [XmlText] public string Value { get; set; }

        public static implicit operator DateType(DateTime value) => new DateType { Value = value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) };
        public static implicit operator DateType(string value) => new DateType { Value = value };
    }

    public class TimeType
    {
        [XmlText] public string Value { get; set; }

        public static implicit operator TimeType(string value) => new TimeType { Value = value };
    }
}
