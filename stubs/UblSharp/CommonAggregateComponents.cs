// Small replacement for the UblSharp package, written from the calls in src/QRAdd/UBLgen.cs.
using System.Collections.Generic;
using UblSharp.UnqualifiedDataTypes;

namespace UblSharp.CommonAggregateComponents
{
    public class SignatureType
    {
        public IdentifierType ID { get; set; }
        public TextType SignatureMethod { get; set; }
    }

    public class DocumentReferenceType
    {
        public IdentifierType ID { get; set; }
        public IdentifierType UUID { get; set; }
        public AttachmentType Attachment { get; set; }
    }

    public class AttachmentType
    {
        public BinaryObjectType EmbeddedDocumentBinaryObject { get; set; }
    }

    public class BillingReferenceType
    {
        public DocumentReferenceType InvoiceDocumentReference { get; set; }
    }

    public class SupplierPartyType
    {
        public PartyType Party { get; set; } = new PartyType();
    }

    public class CustomerPartyType
    {
        public PartyType Party { get; set; } = new PartyType();
    }

    /// <summary>
    /// Keeps only these four members, whereas UblSharp's PartyType also has the other UBL party
    /// elements, such as PartyName and Contact.
    /// </summary>
    public class PartyType
    {
        public List<PartyIdentificationType> PartyIdentification { get; set; } = new List<PartyIdentificationType>();
        public AddressType PostalAddress { get; set; }
        public List<PartyTaxSchemeType> PartyTaxScheme { get; set; } = new List<PartyTaxSchemeType>();
        public List<PartyLegalEntityType> PartyLegalEntity { get; set; } = new List<PartyLegalEntityType>();
    }

    public class PartyIdentificationType
    {
        public IdentifierType ID { get; set; }
    }

    public class PartyTaxSchemeType
    {
        public IdentifierType CompanyID { get; set; }
        public TaxSchemeType TaxScheme { get; set; }
    }

    public class PartyLegalEntityType
    {
        public TextType RegistrationName { get; set; }
    }

    public class AddressType
    {
        public TextType StreetName { get; set; }
        public TextType AdditionalStreetName { get; set; }
        public TextType BuildingNumber { get; set; }
        public TextType PlotIdentification { get; set; }
        public TextType CitySubdivisionName { get; set; }
        public TextType CityName { get; set; }
        public TextType PostalZone { get; set; }
        public TextType District { get; set; }
        public CountryType Country { get; set; }
    }

    public class CountryType
    {
        public CodeType IdentificationCode { get; set; }
    }

    public class DeliveryType
    {
        public DateType ActualDeliveryDate { get; set; }
    }

    public class PaymentMeansType
    {
        public CodeType PaymentMeansCode { get; set; }
    }

    /// <summary>
    /// Empty in this stub, whereas UblSharp's AllowanceChargeType carries UBL's charge indicator,
    /// amount and reason elements, so any allowance set here serializes as a bare element.
    /// </summary>
    public class AllowanceChargeType
    {
    }

    public class TaxTotalType
    {
        public AmountType TaxAmount { get; set; }
        public AmountType RoundingAmount { get; set; }
        public List<TaxSubtotalType> TaxSubtotal { get; set; } = new List<TaxSubtotalType>();
    }

    public class TaxSubtotalType
    {
        public AmountType TaxableAmount { get; set; }
        public AmountType TaxAmount { get; set; }
        public TaxCategoryType TaxCategory { get; set; }
    }

    public class TaxCategoryType
    {
        public IdentifierType ID { get; set; }
        public NumericType Percent { get; set; }
        public CodeType TaxExemptionReasonCode { get; set; }
        public List<TextType> TaxExemptionReason { get; set; } = new List<TextType>();
        public TaxSchemeType TaxScheme { get; set; }
    }

    public class TaxSchemeType
    {
        public IdentifierType ID { get; set; }
    }

    public class MonetaryTotalType
    {
        public AmountType LineExtensionAmount { get; set; }
        public AmountType TaxExclusiveAmount { get; set; }
        public AmountType TaxInclusiveAmount { get; set; }
        public AmountType AllowanceTotalAmount { get; set; }
        public AmountType PayableAmount { get; set; }
    }

    public class InvoiceLineType
    {
        public IdentifierType ID { get; set; }
        public QuantityType InvoicedQuantity { get; set; }
        public AmountType LineExtensionAmount { get; set; }
        public List<AllowanceChargeType> AllowanceCharge { get; set; }
        public List<TaxTotalType> TaxTotal { get; set; } = new List<TaxTotalType>();
        public ItemType Item { get; set; } = new ItemType();
        public PriceType Price { get; set; } = new PriceType();
    }

    public class ItemType
    {
        public TextType Name { get; set; }
        public List<TaxCategoryType> ClassifiedTaxCategory { get; set; } = new List<TaxCategoryType>();
    }

    public class PriceType
    {
        public AmountType PriceAmount { get; set; }
    }
}
