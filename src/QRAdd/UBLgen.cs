/*
 * Converts the first invoice in a QuickBooks Desktop query response, read through QBFC, into a UBL
 * invoice object built with UblSharp, and writes it to disk as an XML file. StandardInvoiceUBL
 * does the work. It fills the header and document references, takes the seller from supplier_party
 * and the buyer from customer_Party, and then walks the invoice lines. It sorts each line by its
 * sales tax code into a VAT category and adds the line amount to one of four running sums. Those
 * sums become tax subtotals, and QuickBooks' own totals fill the monetary totals. The file goes to
 * a folder named in a settings file under local application data.
 */
using UblSharp;
using UblSharp.CommonAggregateComponents;
using UblSharp.UnqualifiedDataTypes;
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Xml.Schema;
using QBFC16Lib;

namespace QRAdd
{
    /// <summary>
    /// Keeps only the currency code and the VAT scheme between calls; every other object is built
    /// anew inside each call to StandardInvoiceUBL.
    /// </summary>
    class UBLgen
    {
        /// <summary>
        /// Currency code written on the document, on the tax currency and on every amount this
        /// class creates.
        /// </summary>
        private const string SAR = "SAR";

        /// <summary>
        /// A single TaxSchemeType instance that every tax category and party tax scheme here
        /// references rather than copies, so any change to it would show in all of them at once.
        /// </summary>
        private TaxSchemeType VAT = new TaxSchemeType()
        {
            ID = "VAT"
        };
        /// <summary>
        /// Reads only the first response of the set and the first invoice of its list, and returns
        /// nothing: the result is the XML file written at the end. QBFC values are read through
        /// GetValue on wrapper objects, and the optional ones are null-checked first so a missing
        /// field does not stop the run.
        /// </summary>
        public void StandardInvoiceUBL(QBFC16Lib.IMsgSetResponse response)
        {
            // Standard category at a fixed 15 percent. The line tax and the standard subtotal
            // repeat this rate as 0.15 in their own arithmetic instead of reading Percent, so all
            // three must change together.
            TaxCategoryType Taxstandard = new TaxCategoryType
            {
                ID = "S",
                Percent = 15,
                TaxScheme = VAT
            };
            // Category O for lines coded plain Z, with an English exemption text and no percent.
            // One instance is shared by all such lines and by the O subtotal.
            TaxCategoryType TaxexemptOr = new TaxCategoryType
            {
                ID = "O",
                TaxExemptionReason = new List<TextType>
                    {
                new TextType{ languageID = "en",Value = "Not subject to VAT"}
                    },
                TaxScheme = VAT,
            };
            // Exempt category at zero percent. Each E1, E2 or E3 line swaps in a newly built
            // object with its own reason, and the E subtotal uses whichever object is current when
            // the loop ends.
            TaxCategoryType Taxexmpt = new TaxCategoryType
            {
                ID = "E",
                Percent = 0,
                TaxScheme = VAT,
            };
            // Export category at zero percent. It is replaced the same way by each Z1 to ZH line,
            // and the Z subtotal uses the object left by the last such line.
            TaxCategoryType Taxexport = new TaxCategoryType
            {
                ID = "Z",
                Percent = 0,
                TaxScheme = VAT
            };

            // SHA-256 digest of a fixed ASCII string. The same bytes are embedded in both the PIH
            // and the QR references below, and the hasher is disposed as soon as the digest is
            // taken.
            byte[] hash;
            using (SHA256 sHA256 = SHA256.Create())
            {
                hash = sHA256.ComputeHash(Encoding.ASCII.GetBytes("Some"));
            }
            // Only the first response and its first invoice are used. The cast assumes the request
            // was an invoice query; any other detail type makes it throw InvalidCastException.
            var invoices = (IInvoiceRetList)response.ResponseList.GetAt(0).Detail;
            // UUID is a fresh random GUID, so two runs on the same QuickBooks invoice give two
            // different UUIDs. LineCountNumeric is the size of the QuickBooks line list, taken
            // before the loop looks at any entry.
            var invoice = new InvoiceType
            {
                ProfileID = "reporting:1.0",
                UUID = Guid.NewGuid().ToString(),
                LineCountNumeric = invoices.GetAt(0).ORInvoiceLineRetList.Count
            };
            // Adds a signature entry that names the enveloped XAdES method by URN; no signing
            // takes place anywhere in this class.
            invoice.Signature.Add(new SignatureType
            {
                ID = "urn:oasis:names:specification:ubl:signature:1",
                SignatureMethod = "urn:oasis:names:specification:ubl:dsig:enveloped:xades"
            });

            // PIH document reference whose attachment carries the digest computed above, marked as
            // text/plain.
            var PIH = new DocumentReferenceType
            {
                ID = "PIH",
                Attachment = new AttachmentType()
                {
                    EmbeddedDocumentBinaryObject = new BinaryObjectType()
                    {
                        mimeCode = "text/plain",
                        Value = hash
                    }
                }
            };

            // ICV reference that carries the QuickBooks RefNumber as its UUID. The same number
            // later becomes the invoice ID and the output file name.
            var ICV_info = new DocumentReferenceType()
            {
                ID = "ICV",
                UUID = invoices.GetAt(0).RefNumber.GetValue()
            };

            // QR reference that carries the same digest bytes as PIH; no separate QR payload is
            // computed here.
            var qr_info = new DocumentReferenceType
            {
                ID = "QR",
                Attachment = new AttachmentType()
                {
                    EmbeddedDocumentBinaryObject = new BinaryObjectType()
                    {
                        mimeCode = "text/plain",
                        Value = hash
                    }
                }
            };
            // References are appended in the order PIH, QR, ICV, and the serializer keeps that
            // list order in the XML.
            invoice.AdditionalDocumentReference.Add(PIH);
            invoice.AdditionalDocumentReference.Add(qr_info);
            invoice.AdditionalDocumentReference.Add(ICV_info);

            // The QuickBooks RefNumber becomes the invoice ID, so it matches the ICV UUID and the
            // file name.
            invoice.ID = invoices.GetAt(0).RefNumber.GetValue();
            // Date and time both come from TimeCreated. HH gives a 24-hour clock, so a record
            // created at 2:05:09 pm gets IssueTime 14:05:09.
            invoice.IssueDate = invoices.GetAt(0).TimeCreated.GetValue().ToString("yyyy-MM-dd");
            invoice.IssueTime = invoices.GetAt(0).TimeCreated.GetValue().ToString("HH:mm:ss");
            // Starts with name 0100000 and value 388. A Z1 line later replaces this object with
            // name 0100100, and the billing-reference check after the loop reads its Value.
            invoice.InvoiceTypeCode = new CodeType
            {
                name = "0100000",
                Value = "388"
            };

            // Document and tax currency are both the SAR constant, the same code used on every
            // amount.
            invoice.DocumentCurrencyCode = SAR;
            invoice.TaxCurrencyCode = SAR;
            // Seller data comes from supplier_party, which fills in values fixed in code rather
            // than anything read from QuickBooks.
            invoice.AccountingSupplierParty.Party = supplier_party("1");
            // Must run before the line loop, because a Z1 line clears the PartyTaxScheme list of
            // this same customer party.
            invoice.AccountingCustomerParty = customer_Party(invoices);

            // A delivery entry is added only when QuickBooks has a ship date; the DateTime is
            // passed through as it is.
            if(invoices.GetAt(0).ShipDate != null)
            {
                invoice.Delivery.Add(new DeliveryType
                {
                    ActualDeliveryDate = invoices.GetAt(0).ShipDate.GetValue()
                });
            }


            // Running sums of line amounts per VAT group: s for standard, Z for zero-rated
            // codes, E for exempt codes, O for the plain Z code, which is out of scope.
            double s = 0;
            // All four sums are doubles and are cast to decimal only when written into subtotals.
            double Z = 0;
            double E = 0;
            double O = 0;

            // With an empty line list the loop is skipped and only a message box is shown; the
            // rest of the method still runs and a file with no lines is written.
            if (invoices.GetAt(0).ORInvoiceLineRetList.Count > 0)
            {
                // Every pass re-reads the line through
                // invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i), so each value below comes from
                // the entry at index i.
                for (int i = 0; i < invoices.GetAt(0).ORInvoiceLineRetList.Count; i++)
                {
                    var invoiceLine = new InvoiceLineType();

                    // IDs follow the list index, one-based. If the entry at index 1 is skipped,
                    // the lines that are added get IDs 1 and 3.
                    invoiceLine.ID = (i + 1).ToString();
                    // Only plain line entries become UBL lines. An entry that holds a line group
                    // has a null InvoiceLineRet and is skipped entirely.
                    if (invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet != null)
                    {

                        // Quantity is copied with unit code PCE. When QuickBooks has no quantity,
                        // for example an amount-only service line, the else branch sets quantity
                        // 1.
                        if (invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Quantity != null)
                        {
                            invoiceLine.InvoicedQuantity = new QuantityType()
                            {
                                unitCode = "PCE",
                                Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Quantity.GetValue()
                            };
                        }
                        else
                        {
                            invoiceLine.InvoicedQuantity = new QuantityType()
                            {
                                unitCode = "PCE",
                                Value = 1
                            };

                        }



                        // A line without an amount gets a zero LineExtensionAmount and nothing
                        // else: no price, no tax total, no category, and no addition to any sum.
                        if (invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount != null)
                        {
                            // The full name of the line's sales tax code picks the case. Each case
                            // sets the line amount, a unit price, a tax total and a category, and
                            // adds the amount to one sum.
                            switch (invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.SalesTaxCodeRef.FullName.GetValue())
                            {
                                // S: VAT is 15 percent of the line amount. For an amount of 200.00
                                // the tax is 30.00 and RoundingAmount is 230.00, the line total
                                // including VAT.
                                case "S":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    // The unit price is read from the Rate member of ORRate, not
                                    // derived from amount and quantity.
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    // Line VAT is computed here in double from the amount instead
                                    // of being taken from QuickBooks' own tax figures.
                                    var st_val = invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() * 0.15;
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = (decimal)st_val },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)(invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() + st_val) }
                                    });
                                    // The amount joins the standard sum, which later becomes the
                                    // taxable amount of the S subtotal.
                                    s = s + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    // The shared Taxstandard object is attached, so every standard
                                    // line refers to the same category instance.
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxstandard);

                                    break;
                                // Plain Z: zero tax and, unlike every other zero-tax case, no
                                // RoundingAmount.
                                case "Z":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },
                                    });
                                    O = O + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    // Plain Z lines are tagged with category O and its fixed text,
                                    // and their amount goes to the O total written under it.
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(TaxexemptOr);
                                    break;
                                // E1, E2 and E3 share one shape: zero tax, RoundingAmount equal to
                                // the line amount, the amount added to E, and a newly built exempt
                                // category carrying that case's reason.
                                case "E1":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    E = E + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    // Each E1, E2 or E3 line gets an exempt category of its own
                                    // with its code and text; the E subtotal takes the last one.
                                    Taxexmpt = new TaxCategoryType { ID = "E", Percent = 0, TaxScheme = VAT };
                                    // The reason code is set only when the new category's reason
                                    // list exists; the next check then adds the English text while
                                    // that list is still empty.
                                    if (Taxexmpt.TaxExemptionReason != null)
                                    {
                                        Taxexmpt.TaxExemptionReasonCode = "VATEX-SA-29";
                                    }

                                    if (Taxexmpt.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexmpt.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Financial services mentioned in Article 29 of the VAT Regulations"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexmpt);

                                    break;
                                // E2 repeats E1 with its own reason code and text. Its amount
                                // joins the same E sum, so E1 and E2 lines on one invoice share a
                                // single subtotal.
                                case "E2":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    E = E + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexmpt = new TaxCategoryType { ID = "E", Percent = 0, TaxScheme = VAT };
                                    if (Taxexmpt.TaxExemptionReason != null)
                                    {
                                        Taxexmpt.TaxExemptionReasonCode = "VATEX-SA-29-7";
                                    }

                                    if (Taxexmpt.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexmpt.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Life insurance services mentioned in Article 29 of the VAT Regulations"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexmpt);

                                    break;
                                // E3 follows E1 with its own code and text. With lines E1 then E3,
                                // the E subtotal shows the E3 reason for the combined amount of
                                // both lines.
                                case "E3":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    E = E + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexmpt = new TaxCategoryType { ID = "E", Percent = 0, TaxScheme = VAT };
                                    if (Taxexmpt.TaxExemptionReason != null)
                                    {
                                        Taxexmpt.TaxExemptionReasonCode = "VATEX-SA-30";
                                    }

                                    if (Taxexmpt.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexmpt.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Real estate transactions mentioned in Article 30 of the VAT Regulations"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexmpt);
                                    break;
                                // Z1 to ZH share one shape: zero tax, RoundingAmount equal to the
                                // amount, the amount added to Z, and a newly built export category
                                // with the case's reason code and text. Only Z1 also changes the
                                // header type code and clears the buyer's tax scheme.
                                case "Z1":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    // Likewise each Z1 to ZH line gets an export category of its
                                    // own; the Z subtotal takes the last one.
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-32";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Export of goods"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);

                                    // Replaces the header type code: name becomes 0100100 and
                                    // value stays 388. This applies to the whole invoice even when
                                    // other lines carry other codes.
                                    invoice.InvoiceTypeCode = new CodeType
                                    {
                                        name = "0100100",
                                        Value = "388"
                                    };

                                    // Removes the buyer's VAT registration that customer_Party
                                    // added. It works only because that party was attached to the
                                    // invoice before the loop started.
                                    invoice.AccountingCustomerParty.Party.PartyTaxScheme.Clear();

                                    break;
                                // Z2 follows Z1's pattern but leaves the header type code and the
                                // buyer's tax scheme untouched.
                                case "Z2":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-33";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Export of services"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // Z3 follows the Z2 pattern, differing only in reason code and
                                // text; its amount joins the shared Z sum.
                                case "Z3":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-34-1";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "The international transport of goods"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // Z4 follows the same pattern as Z2, with its own reason code and
                                // text.
                                case "Z4":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-34-2";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "international transport of passengers"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // Z5 follows the same pattern as Z2, with its own reason code and
                                // text.
                                case "Z5":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-34-3";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "services directly connected and incidental to a Supply of international passenger transport"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // Z6 follows the same pattern as Z2, with its own reason code and
                                // text.
                                case "Z6":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-34-4";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Supply of a qualifying means of transport"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // Z7 follows the same pattern as Z2, with its own reason code and
                                // text.
                                case "Z7":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-34-5";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Any services relating to Goods or passenger transportation, as defined in article twenty five of these Regulations"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // Z8 follows the same pattern as Z2, with its own reason code and
                                // text.
                                case "Z8":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-35";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Medicines and medical equipment"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // Z9 follows the same pattern as Z2, with its own reason code and
                                // text.
                                case "Z9":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();


                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-36";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Qualifying metals"
                                        });

                                    }

                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;
                                // ZE follows the same pattern as Z2, with an education reason code
                                // and text.
                                case "ZE":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-EDU";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Private education to citizen"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;

                                // ZH follows the same pattern as Z2, with a healthcare reason code
                                // and text; it is the last named case.
                                case "ZH":
                                    invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() };
                                    invoiceLine.Price.PriceAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue() };
                                    invoiceLine.TaxTotal.Add(new TaxTotalType()
                                    {
                                        TaxAmount = new AmountType { currencyID = SAR, Value = 0 },

                                        RoundingAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue() }
                                    });
                                    Z = Z + invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    Taxexport = new TaxCategoryType { ID = "Z", Percent = 0, TaxScheme = VAT };
                                    if (Taxexport.TaxExemptionReason != null)
                                    {
                                        Taxexport.TaxExemptionReasonCode = "VATEX-SA-HEA";
                                    }

                                    if (Taxexport.TaxExemptionReason.Count == 0)
                                    {
                                        Taxexport.TaxExemptionReason.Add(new TextType
                                        {
                                            languageID = "en",
                                            Value = "Private healthcare to citizen"
                                        });
                                    }
                                    invoiceLine.Item.ClassifiedTaxCategory.Add(Taxexport);
                                    break;

                                // Any other tax code name leaves the line with no amount, price,
                                // tax total or category and adds to no sum, yet the line is still
                                // appended below.
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Zero amount for a line that QuickBooks returned without one.
                            invoiceLine.LineExtensionAmount = new AmountType { currencyID = SAR, Value = 0 };
                        }


                        // The item's full name becomes the line item name. Without an item
                        // reference, a message box reports the one-based line number and the line
                        // is still added without a name.
                        if(invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ItemRef != null)
                        {
                            invoiceLine.Item.Name = invoices.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ItemRef.FullName.GetValue();

                        }
                        else
                        {
                            MessageBox.Show("Each invoice line shall contain the item name, Please check line number: "+(i+1).ToString());
                        }
                        // Sets the line's AllowanceCharge to null, so the line carries no
                        // allowance or charge.
                        invoiceLine.AllowanceCharge = null;
                        // Lines are appended in loop order, so the UBL lines keep the QuickBooks
                        // order.
                        invoice.InvoiceLine.Add(invoiceLine);

                    }
                }
            }
            else
            {
                // Only a warning: processing continues and the file is still written.
                MessageBox.Show("An invoice shall have at least one line");
            }

            //Billing reference required when invoice type code for either Debit note or Credit note is used
            if (invoice.InvoiceTypeCode.Value == "383" || invoice.InvoiceTypeCode.Value == "381")
            {
                // The referenced invoice ID is fixed text, not read from QuickBooks.
                invoice.BillingReference.Add(new BillingReferenceType()
                {
                    InvoiceDocumentReference = new DocumentReferenceType()
                    {
                        ID = "Previous invoice reference"
                    }
                });
            }




            invoice.PaymentMeans.Add(new PaymentMeansType()
            {
                PaymentMeansCode = "42" //42 "Bank account"
            });

            // First tax total. Its amount is QuickBooks' SalesTaxTotal, while the subtotals added
            // below come from this method's own sums, so the two figures need not agree.
            var TaxTotal = new TaxTotalType()
            {
                TaxAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).SalesTaxTotal.GetValue() }
            };
            // Subtotals are added only when the invoice's sales tax item is named exactly VAT; the
            // comparison is case-sensitive. Otherwise this total carries no breakdown.
            if (invoices.GetAt(0).ItemSalesTaxRef != null)
            {
                if (invoices.GetAt(0).ItemSalesTaxRef.FullName.GetValue() == "VAT")
                {
                    // A group is written only when its sum is nonzero, so amounts that net to
                    // zero, such as 100 and -100, leave that group out.
                    if (s != 0)
                    {
                        TaxSubtotalType subtotal = new TaxSubtotalType();
                        // The double-to-decimal cast keeps at most 15 significant digits, so a sum
                        // of 0.1 and 0.2, held in double as 0.30000000000000004, is written as
                        // 0.3.
                        subtotal.TaxableAmount = new AmountType { currencyID = SAR, Value = (decimal)s };
                        // Tax is 15 percent of the summed standard amounts: lines of 100.00 and
                        // 50.00 give s = 150 and tax 22.5.
                        subtotal.TaxAmount = new AmountType { currencyID = SAR, Value = (decimal)(s * 0.15) };
                        subtotal.TaxCategory = Taxstandard;
                        TaxTotal.TaxSubtotal.Add(subtotal);
                    }
                    if (Z != 0)
                    {
                        TaxSubtotalType subtotal = new TaxSubtotalType();
                        subtotal.TaxableAmount = new AmountType { currencyID = SAR, Value = (decimal)Z };
                        subtotal.TaxAmount = new AmountType { currencyID = SAR, Value = 0 };
                        // Uses the export category from the last Z1 to ZH line. With lines Z2 then
                        // Z8, the whole Z sum is labelled with the Z8 reason.
                        subtotal.TaxCategory = Taxexport;
                        TaxTotal.TaxSubtotal.Add(subtotal);
                    }
                    if (E != 0)
                    {
                        TaxSubtotalType subtotal = new TaxSubtotalType();
                        subtotal.TaxableAmount = new AmountType { currencyID = SAR, Value = (decimal)E };
                        subtotal.TaxAmount = new AmountType { currencyID = SAR, Value = 0 };
                        // The exempt category from the last E1 to E3 line labels the whole E sum.
                        subtotal.TaxCategory = Taxexmpt;
                        TaxTotal.TaxSubtotal.Add(subtotal);
                    }
                    if (O != 0)
                    {
                        TaxSubtotalType subtotal = new TaxSubtotalType();
                        subtotal.TaxableAmount = new AmountType { currencyID = SAR, Value = (decimal)O };
                        subtotal.TaxAmount = new AmountType { currencyID = SAR, Value = 0 };
                        // Plain Z lines are summarised under the single shared O category defined
                        // at the top.
                        subtotal.TaxCategory = TaxexemptOr;
                        TaxTotal.TaxSubtotal.Add(subtotal);
                    }
                }
            }

            // The total with subtotals goes first in the TaxTotal list.
            invoice.TaxTotal.Add(TaxTotal);
            // A second tax total follows, holding the same SalesTaxTotal amount without any
            // subtotals.
            invoice.TaxTotal.Add(new TaxTotalType()
            {
                TaxAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).SalesTaxTotal.GetValue() }
            });
            // LineExtensionAmount and TaxExclusiveAmount both take QuickBooks' Subtotal.
            // TaxInclusiveAmount adds SalesTaxTotal, so 1000.00 and 150.00 give 1150.00.
            // PayableAmount is BalanceRemaining, which can be lower once payments are recorded,
            // and AllowanceTotalAmount is fixed at 0.
            invoice.LegalMonetaryTotal = new MonetaryTotalType
            {
                LineExtensionAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).Subtotal.GetValue() },
                TaxExclusiveAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).Subtotal.GetValue() },
                AllowanceTotalAmount = new AmountType { currencyID = SAR, Value = 0 },
                TaxInclusiveAmount = new AmountType { currencyID = SAR, Value = (decimal)(invoices.GetAt(0).Subtotal.GetValue() + invoices.GetAt(0).SalesTaxTotal.GetValue()) },
                PayableAmount = new AmountType { currencyID = SAR, Value = (decimal)invoices.GetAt(0).BalanceRemaining.GetValue() }
            };

            // Declares the cac and cbc prefixes for the two UBL component namespaces, so
            // serialized elements use these prefixes.
            invoice.Xmlns = new XmlSerializerNamespaces(new[] {
                  new XmlQualifiedName("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2"),
                  new XmlQualifiedName("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2")
                });
            string invoiceName;
            // The output folder is the first line of a text file under the user's local
            // application data folder. If that file is missing, the StreamReader constructor
            // throws and nothing is written.
            using (StreamReader reader = new StreamReader(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "/QR Add/save_folder.txt"))
            {
                // The path is folder + "/" + RefNumber + ".xml": folder C:\Out and reference 1001
                // give C:\Out/1001.xml, which Windows accepts with mixed separators.
                invoiceName = reader.ReadLine() + "/" + invoices.GetAt(0).RefNumber.GetValue().ToString() + ".xml";
                reader.Close();
            }

            // Converts the UblSharp object tree to an XDocument in memory before any file is
            // opened.
            var xDocument = invoice.ToXDocument();

            // A StreamWriter given only a path creates the file, or replaces an existing file of
            // the same name, and writes UTF-8.
            using (StreamWriter writer = new StreamWriter(invoiceName))
            {
                // Writes the XDocument's string form followed by a newline.
                writer.WriteLine(xDocument);
            }

        }

        /// <summary>
        /// Builds the seller party from values fixed in code: address, CRN identifier, legal name
        /// and VAT number. None of them come from QuickBooks, and each call returns a new
        /// PartyType.
        /// </summary>
        private PartyType supplier_party(string taxNum)
        {
            PartyType supplierParty = new PartyType();
            // Fixed Saudi address with country code SA. The inline notes mark which fields are
            // KSA-only or optional.
            AddressType supplierAddress = new AddressType
            {
                BuildingNumber = "1234",
                StreetName = "Some street name",
                AdditionalStreetName = "SomeAdditional name", // KSA only
                PlotIdentification = "2352", // Optional
                District = "AlArid District", // KSA only
                CitySubdivisionName = "City Sub", //Optional
                CityName = "Riyad",
                PostalZone = "25353", //KSA Only
                Country = new CountryType
                {
                    IdentificationCode = "SA",
                }
            };
            // Seller identifier under the CRN scheme.
            supplierParty.PartyIdentification.Add(new PartyIdentificationType
            {
                ID = new IdentifierType
                {
                    schemeID = "CRN",
                    Value = "1234567890"
                }
            });

            // Seller legal name, written as RegistrationName.
            supplierParty.PartyLegalEntity.Add(new PartyLegalEntityType
            {
                RegistrationName = "Sample Trading Co"
            });

            supplierParty.PostalAddress = supplierAddress;

            // Seller VAT registration, pointing at the shared VAT scheme instance.
            supplierParty.PartyTaxScheme.Add(new PartyTaxSchemeType
            {
                CompanyID = "312443623456233",  //must be tax number
                TaxScheme = VAT
            });

            return supplierParty;
        }

        /// <summary>
        /// Builds the buyer from the first invoice's bill-to address. The identifier, legal name
        /// and VAT number are fixed in code rather than read from QuickBooks, and a Z1 line later
        /// removes the VAT entry.
        /// </summary>
        private CustomerPartyType customer_Party(IInvoiceRetList invoice)
        {
            CustomerPartyType customerParty = new CustomerPartyType();
            // Starts empty; only the address fields present in QuickBooks are filled, and the rest
            // stay unset.
            AddressType customerAddress = new AddressType();
            //handle missing NULL in QBXML if not data in QBXML then will not be shown

            if (invoice.GetAt(0).BillAddress != null)
            {
                // Addr1 is used as the building number.
                if (invoice.GetAt(0).BillAddress.Addr1 != null)
                {
                    customerAddress.BuildingNumber = invoice.GetAt(0).BillAddress.Addr1.GetValue();
                }
                // Addr2 fills both StreetName and AdditionalStreetName with the same text.
                if (invoice.GetAt(0).BillAddress.Addr2 != null)
                {
                    customerAddress.StreetName = invoice.GetAt(0).BillAddress.Addr2.GetValue();
                    customerAddress.AdditionalStreetName = invoice.GetAt(0).BillAddress.Addr2.GetValue();
                }
                // Addr3 goes to PlotIdentification.
                if (invoice.GetAt(0).BillAddress.Addr3 != null)
                {
                    customerAddress.PlotIdentification = invoice.GetAt(0).BillAddress.Addr3.GetValue();
                }
                // State is used as District.
                if (invoice.GetAt(0).BillAddress.State != null)
                {
                    customerAddress.District = invoice.GetAt(0).BillAddress.State.GetValue();
                }
                // City fills both CitySubdivisionName and CityName.
                if (invoice.GetAt(0).BillAddress.City != null)
                {
                    customerAddress.CitySubdivisionName = invoice.GetAt(0).BillAddress.City.GetValue();
                    customerAddress.CityName = invoice.GetAt(0).BillAddress.City.GetValue();
                }
                // PostalCode becomes PostalZone.
                if (invoice.GetAt(0).BillAddress.PostalCode != null)
                {
                    customerAddress.PostalZone = invoice.GetAt(0).BillAddress.PostalCode.GetValue();
                }
            }
            else
            {
                // Without a bill-to address only a warning is shown; the party still gets the
                // country and the fixed identifiers.
                MessageBox.Show("Please Check the client's address");
            }
            // Country is always SA, whatever the QuickBooks address says.
            customerAddress.Country = new CountryType
            {
                IdentificationCode = "SA",
            };

            // Buyer identifier under the CRN scheme, fixed in code.
            customerParty.Party.PartyIdentification.Add(new PartyIdentificationType
            {
                ID = new IdentifierType
                {
                    schemeID = "CRN",
                    Value = "1234567890"
                }
            });

            // Buyer legal name, fixed in code.
            customerParty.Party.PartyLegalEntity.Add(new PartyLegalEntityType
            {
                RegistrationName = "Some Client"
            });

            customerParty.Party.PostalAddress = customerAddress;

            // Buyer VAT registration using the shared VAT scheme; this is the entry that a Z1 line
            // clears.
            customerParty.Party.PartyTaxScheme.Add(new PartyTaxSchemeType
            {
                CompanyID = "312443622456233",
                TaxScheme = VAT
            });
            // The returned object becomes the invoice's AccountingCustomerParty.
            return customerParty;
        }
    }
}
