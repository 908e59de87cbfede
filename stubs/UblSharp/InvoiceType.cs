// Small replacement for the UblSharp package, written from the calls in src/QRAdd/UBLgen.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using UblSharp.CommonAggregateComponents;
using UblSharp.UnqualifiedDataTypes;

namespace UblSharp
{
    /// <summary>
    /// Holds only the invoice elements listed here, whereas UblSharp's InvoiceType also covers the
    /// rest of the UBL Invoice, such as UBLExtensions, UBLVersionID and Note.
    /// </summary>
    [XmlRoot("Invoice", Namespace = InvoiceExtensions.InvoiceNamespace)]
    public class InvoiceType
    {
        [XmlNamespaceDeclarations] public XmlSerializerNamespaces Xmlns { get; set; }

        public IdentifierType ProfileID { get; set; }
        public IdentifierType ID { get; set; }
        public IdentifierType UUID { get; set; }
        public DateType IssueDate { get; set; }
        public TimeType IssueTime { get; set; }
        public CodeType InvoiceTypeCode { get; set; }
        public CodeType DocumentCurrencyCode { get; set; }
        public CodeType TaxCurrencyCode { get; set; }
        public NumericType LineCountNumeric { get; set; }
        public List<BillingReferenceType> BillingReference { get; set; } = new List<BillingReferenceType>();
        public List<DocumentReferenceType> AdditionalDocumentReference { get; set; } = new List<DocumentReferenceType>();
        public List<SignatureType> Signature { get; set; } = new List<SignatureType>();
        public SupplierPartyType AccountingSupplierParty { get; set; } = new SupplierPartyType();
        public CustomerPartyType AccountingCustomerParty { get; set; }
        public List<DeliveryType> Delivery { get; set; } = new List<DeliveryType>();
        public List<PaymentMeansType> PaymentMeans { get; set; } = new List<PaymentMeansType>();
        public List<TaxTotalType> TaxTotal { get; set; } = new List<TaxTotalType>();
        public MonetaryTotalType LegalMonetaryTotal { get; set; }
        public List<InvoiceLineType> InvoiceLine { get; set; } = new List<InvoiceLineType>();
    }

    public static class InvoiceExtensions
    {
        internal const string InvoiceNamespace = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        private const string CacNamespace = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        private const string CbcNamespace = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";

        private static readonly Lazy<XmlSerializer> Serializer = new Lazy<XmlSerializer>(CreateSerializer);

        public static XDocument ToXDocument(this InvoiceType invoice)
        {
            var text = new StringWriter();
            Serializer.Value.Serialize(text, invoice, new XmlSerializerNamespaces(new[] { new XmlQualifiedName("", InvoiceNamespace) }));
            return XDocument.Parse(text.ToString());
        }

        private static XmlSerializer CreateSerializer()
        {
            var overrides = new XmlAttributeOverrides();
            foreach (Type type in typeof(InvoiceType).Assembly.GetTypes())
            {
                if (type != typeof(InvoiceType) && type.Namespace != typeof(PartyType).Namespace)
                    continue;
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type valueType = property.PropertyType;
                    if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
                        valueType = valueType.GetGenericArguments()[0];
                    string ns = valueType.Namespace == typeof(PartyType).Namespace ? CacNamespace
                        : valueType.Namespace == typeof(TextType).Namespace ? CbcNamespace : null;
                    if (ns == null)
                        continue;
                    var attributes = new XmlAttributes();
                    attributes.XmlElements.Add(new XmlElementAttribute(property.Name) { Namespace = ns });
                    overrides.Add(type, property.Name, attributes);
                }
            }
            return new XmlSerializer(typeof(InvoiceType), overrides);
        }
    }
}
