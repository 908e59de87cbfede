/*
 * Builds an A4 right-to-left PDF with a QR code for the first invoice (PDF) or the first credit
 * memo (PDF_memo) in a query response. Each method reads the response twice. As XML, it yields
 * line descriptions, the customer name and the bill address, re-decoded from Windows-1252 to
 * Windows-1256. As the typed result list, it yields amounts, dates and line fields. Company
 * details, the save folder and image paths come from text files under local application data. Two
 * customer queries, each in a session opened by connectToQB and closed by disconnectFromQB, add
 * the extra name and the customer VAT number.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using QBFC16Lib;
using QRAdd.Session_Framework;
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Xml.Linq;

namespace QRAdd
{
    /// <summary>
    /// Carries no document data between calls. Its only fields are the session handle and version
    /// set during customer lookups, so one instance can render documents one after another.
    /// </summary>
    class PdfHandle
    {
        /// <summary>
        /// Non-null only between connectToQB and a completed disconnectFromQB. getLongArabicName
        /// and get_taxnum call getMsgSetRequest on it straight after connecting, so it must be set
        /// by then.
        /// </summary>
        private SessionManager sessionManager;
        /// <summary>
        /// Refreshed from the session's QBsdkMajorVersion each time connectToQB succeeds.
        /// </summary>
        private short maxVersion;
        public PdfHandle()
        {

        }
        /// <summary>
        /// Writes the first invoice in response as "&lt;RefNumber&gt;_invoice_QR.pdf" in the save
        /// folder, replacing any file of that name. When customeFieldName is not null, an extra
        /// label and value row is added to the customer table, with customFieldValue printed as
        /// given. The XML dump, the company file read and the XML parsing all run before the
        /// invoice count is checked, so they happen even when no PDF is produced.
        /// </summary>
        public void PDF(IMsgSetResponse response, string customeFieldName = null, string customFieldValue = null)
        {

            var writelines = response.ToXMLString();

            // A bare file name resolves against the process's current directory, and StreamWriter
            // creates or overwrites it, so response.xml holds only the latest response.
            using (StreamWriter outputFile = new StreamWriter("response.xml"))
            {
                outputFile.WriteLine(writelines);
            }
            // These stay empty strings when the response has no matching elements, and the PDF
            // then prints empty value cells.
            string customerName = "";
            string companyName = "";
            string taxNumber = "";
            // company_name_text holds two lines. The first is the company name and the second is
            // the seller VAT number. Both are printed in the merchant block and fed into the QR
            // payload, so their order in the file matters.
            using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/company_name_text"))
            {
                // ReadLine returns null at end of file, so a file with only one line leaves
                // taxNumber null, and that null reaches both the merchant cell and the QR payload.
                companyName = outputFile.ReadLine();
                taxNumber = outputFile.ReadLine();
                outputFile.Close();
            }
            // Descendants spans every InvoiceRet in the response, while the typed code below uses
            // only GetAt(0). The first invoice's descriptions come first in the split array
            // because they come first in document order.
            var docurment = XDocument.Parse(response.ToXMLString());
            // The Desc of each plain invoice line is collected in document order; group lines and
            // the lines inside them are left out, as in the line loop below, which consumes them
            // positionally through n.
            var itemdesc = docurment.Root.Descendants("InvoiceRet").Elements("InvoiceLineRet").Elements("Desc");
            var item = "";
            foreach (XElement el in itemdesc)
            {
                // decodeArabic turns each character back into its Windows-1252 byte and reads that
                // byte as Windows-1256; that method carries a worked example.
                var result = decodeArabic(el.Value);
                // NUL, which XML text cannot hold, is used as the joiner, so no description splits.
                item = item + result + "\0";
            }
            // The trailing joiner leaves an empty last entry. For two descriptions "A" and "B" this
            // gives ["A", "B", ""].
            var lineDescriptions = item.Split('\0');
            // Every CustomerRef FullName found is decoded and overwrites the previous one, so the
            // last one in document order is printed.
            foreach (XElement el in docurment.Root.Descendants("CustomerRef").Descendants("FullName"))
            {
                customerName = decodeArabic(el.Value);
            }
            var customerAddress = "";
            // XElement.Value joins all descendant text of a BillAddress with no separator, so
            // Addr1 "A1" and City "C1" become "A1C1", followed by the one space added per
            // BillAddress element.
            foreach (XElement el in docurment.Root.Descendants("BillAddress"))
            {
                var result = decodeArabic(el.Value);
                customerAddress = customerAddress + result + " ";
            }
            // Every typed field read below comes from GetAt(0), the first invoice in this list.
            IInvoiceRetList InvoiceRetList = response.ResponseList.GetAt(0).Detail as IInvoiceRetList;
            // An empty list skips the whole layout, so no PDF file is created or overwritten.
            if (InvoiceRetList.Count != 0)
            {
                // Arial is loaded from the fonts folder under the windir path, with Identity-H
                // encoding and embedding enabled, so Arabic and Latin glyphs are drawn from the
                // embedded font.
                BaseFont baseFont = BaseFont.CreateFont(Environment.GetEnvironmentVariable("windir") + "\\fonts\\Arial.ttf", "Identity-H", true);
                // Three fonts share the base font: 9 pt regular for values, 10 pt bold for labels
                // and the title, and 8 pt bold for line-table headers and totals.
                Font fontSiza9 = new Font(baseFont, 9f, Font.NORMAL);
                Font fontNormSize10Bold = new Font(baseFont, 10f, Font.BOLD, new BaseColor(0, 0, 0));
                Font fontNormSize8Bold = new Font(baseFont, 8f, Font.BOLD, new BaseColor(0, 0, 0));
                string pdfPath;
                using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/save_folder.txt"))
                {
                    // Only the first line of save_folder.txt is used. With folder "D:\Out" and
                    // RefNumber "1042", the path is "D:\Out/1042_invoice_QR.pdf"; Windows accepts
                    // the mixed separators.
                    pdfPath = outputFile.ReadLine() + "/" + InvoiceRetList.GetAt(0).RefNumber.GetValue().ToString() + "_invoice_QR.pdf";
                    outputFile.Close();
                }
                // A4 with 25-point left and right margins and 30-point top and bottom margins. The
                // document is not opened until the writer is attached near the end.
                var doc1 = new Document(iTextSharp.text.PageSize.A4, 25, 25, 30, 30);
                string img_src;
                using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/img_file.txt"))
                {
                    // The first line of img_file.txt is the header logo location handed to
                    // Image.GetInstance, which accepts a file path or a URL.
                    img_src = outputFile.ReadLine();
                    outputFile.Close();
                }
                string footer_img_src;
                using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/footer_file.txt"))
                {
                    // The footer image path is read the same way, from the first line of
                    // footer_file.txt.
                    footer_img_src = outputFile.ReadLine();
                    outputFile.Close();
                }
                float[] widths4 = new float[] { 1.0f, 3.0f };
                //---------------================File Header---------------
                PdfPTable fileHearderTable = new PdfPTable(2);

                // Widths 1:3 split the header between the logo and the title. With right-to-left
                // run direction, the first added cell, the logo, sits in the right-hand quarter.
                fileHearderTable.SetWidths(widths4);
                fileHearderTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                fileHearderTable.WidthPercentage = 100;
                // In iText, 0, 1 and 2 mean left, centre and right alignment; this file uses the
                // numbers directly throughout.
                fileHearderTable.HorizontalAlignment = 1;

                iTextSharp.text.Image img1 = iTextSharp.text.Image.GetInstance(img_src);
                // ScaleToFit keeps the aspect ratio, so a 600 by 200 logo becomes 300 by 100 to
                // fit the 300 by 200 box.
                img1.ScaleToFit(300f, 200f);
                iTextSharp.text.pdf.PdfPCell imgCel = new iTextSharp.text.pdf.PdfPCell(img1);
                imgCel.Border = 0;
                imgCel.VerticalAlignment = Element.ALIGN_MIDDLE;
                fileHearderTable.AddCell(imgCel);

                string txt = "فاتورة ضريبية - TAX INVOICE";
                // The first Phrase argument is the leading, 5 points, which sets the line spacing
                // for bilingual labels that break with "\n".
                var celh1 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celh1.HorizontalAlignment = 1;
                celh1.VerticalAlignment = Element.ALIGN_MIDDLE;
                celh1.Border = 0;
                // The header table gets exactly two cells, one complete row.
                fileHearderTable.AddCell(celh1);

                //---------------================Customer Info-==============
                float[] widths = new float[] { 2.0f, 1.0f };
                PdfPTable billToInfoTable = new PdfPTable(2);
                // Cells are added as label then value, so every block below adds both cells or
                // neither. The first, wider column holds the grey labels and, because the table
                // runs right-to-left, sits on the right.
                billToInfoTable.SetWidths(widths);
                billToInfoTable.WidthPercentage = 65;
                billToInfoTable.HorizontalAlignment = 0;
                billToInfoTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;


                txt = "Customer Name \n اسم العميل";
                var celb1 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                // Grey 210,210,210 marks label cells here and in the line-table headers.
                celb1.BackgroundColor = new BaseColor(210, 210, 210);
                celb1.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb1);

                txt = customerName;
                var celb2 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                celb2.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb2);
                // Opens and closes a session of its own. It returns an empty string when the
                // customer has no contact named "Other 1", and the extra row is then left out.
                string name2 = getLongArabicName(InvoiceRetList.GetAt(0).CustomerRef.ListID.GetValue());
                if (name2 != "")
                {
                    // This extra row has an Arabic-only label, which sets it apart from the
                    // bilingual name label above.
                    txt = " اسم العميل";
                    var celb7 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb7.BackgroundColor = new BaseColor(210, 210, 210);
                    celb7.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb7);

                    txt = name2;
                    var celb8 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb8.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb8);
                }
                // The address value is the concatenated BillAddress text gathered from the XML,
                // ending with a space.
                txt = "Customer Address \n عنوان العميل";
                var celb3 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb3.BackgroundColor = new BaseColor(210, 210, 210);
                celb3.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb3);

                txt = customerAddress;
                var celb4 = new PdfPCell(new Phrase(txt, fontSiza9));
                celb4.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb4);

                txt = "Customer VAT Num \n الرقم الضريبي للعميل";
                var celb5 = new PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb5.BackgroundColor = new BaseColor(210, 210, 210);
                celb5.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb5);

                // A second session fetches the customer's AccountNumber, which is printed here as
                // the customer VAT number. An absent field gives an empty cell.
                txt = get_taxnum(InvoiceRetList.GetAt(0).CustomerRef.ListID.GetValue());
                var celb6 = new PdfPCell(new Phrase(txt, fontSiza9));
                celb6.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb6);
                txt = "Invoice No. / رقم الفاتورة";
                var celb9 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb9.BackgroundColor = new BaseColor(210, 210, 210);
                celb9.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb9);

                // RefNumber is printed here and is also the file name stem built earlier, so the
                // two match.
                txt = InvoiceRetList.GetAt(0).RefNumber.GetValue().ToString();
                var celb10 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                celb10.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb10);

                // A null date property is treated as absent, and its label and value pair is
                // skipped so the rows stay paired.
                if (InvoiceRetList.GetAt(0).TxnDate != null)
                {
                    txt = "Invoice Date / تاريخ الفاتورة";
                    var celb12 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb12.BackgroundColor = new BaseColor(210, 210, 210);
                    celb12.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb12);

                    // The custom format "yyyy - MM - dd" gives year, month and day with spaced
                    // hyphens; the digits and calendar follow the current culture.
                    txt = InvoiceRetList.GetAt(0).TxnDate.GetValue().ToString("yyyy - MM - dd");
                    var celb13 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                    celb13.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb13);
                }
                if (InvoiceRetList.GetAt(0).DueDate != null)
                {
                    txt = "Due Date / تاريخ الاستحقاق";
                    var celb14 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb14.BackgroundColor = new BaseColor(210, 210, 210);
                    celb14.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb14);

                    txt = InvoiceRetList.GetAt(0).DueDate.GetValue().ToString("yyyy - MM - dd");
                    var celb15 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb15.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb15);
                }

                // The PO number, the ship date and the custom field follow the same
                // skip-when-absent rule as the dates.
                if (InvoiceRetList.GetAt(0).PONumber != null)
                {

                    txt = "P.O number / امر الشراء";
                    var celb17 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb17.BackgroundColor = new BaseColor(210, 210, 210);
                    celb17.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb17);

                    txt = InvoiceRetList.GetAt(0).PONumber.GetValue().ToString();
                    var celb18 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb18.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb18);
                }
                if (InvoiceRetList.GetAt(0).ShipDate != null)
                {

                    txt = "Ship Date / تاريخ التوريد";
                    var celb20 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb20.BackgroundColor = new BaseColor(210, 210, 210);
                    celb20.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb20);

                    txt = InvoiceRetList.GetAt(0).ShipDate.GetValue().ToString("yyyy - MM - dd");
                    var celb21 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb21.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb21);
                }
                // Only customeFieldName is checked before the pair is added.
                if (customeFieldName != null)
                {
                    txt = customeFieldName;
                    var celb22 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb22.BackgroundColor = new BaseColor(210, 210, 210);
                    celb22.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb22);

                    txt = customFieldValue;
                    var celb23 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb23.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb23);
                }
                //---------------================Merchant Info--==============
                PdfPTable merInfoTable = new PdfPTable(1);
                // The merchant block is a single column, stacked top to bottom: company name,
                // seller VAT number, optional terms, QR code and transaction reference.
                merInfoTable.WidthPercentage = 35;
                merInfoTable.HorizontalAlignment = 2;
                merInfoTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                txt = companyName;
                var cel1 = new PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                cel1.HorizontalAlignment = 1;
                // A white border hides the frame around the company name, while the cells below it
                // use a grey 100,100,100 border.
                cel1.BorderColor = new BaseColor(255, 255, 255);
                merInfoTable.AddCell(cel1);


                txt = taxNumber;
                var cel2 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel2.HorizontalAlignment = 1;
                cel2.BorderColor = new BaseColor(100, 100, 100);
                merInfoTable.AddCell(cel2);
                // paymentTerms keeps its single-space default unless TermsRef exists, and the
                // terms cell is added only in that case.
                string paymentTerms = " ";
                if (InvoiceRetList.GetAt(0).TermsRef != null)
                {

                    paymentTerms = InvoiceRetList.GetAt(0).TermsRef.FullName.GetValue();
                    txt = "Terms / شروط الدفع \n" + paymentTerms;
                    var cel3 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                    cel3.HorizontalAlignment = 1;
                    cel3.BorderColor = new BaseColor(100, 100, 100);
                    merInfoTable.AddCell(cel3);
                }
                // These values feed TLVCls: the transaction date, the gross total and the VAT.
                var timestamp = InvoiceRetList.GetAt(0).TxnDate.GetValue();
                // The gross total is Subtotal plus SalesTaxTotal. With a subtotal of 1000 and tax
                // of 150, the QR carries 1150 as the total and 150 as the VAT.
                var totalwithTax = InvoiceRetList.GetAt(0).Subtotal.GetValue() + InvoiceRetList.GetAt(0).SalesTaxTotal.GetValue();
                // vat comes straight from SalesTaxTotal, unlike the line table, which recomputes
                // tax at 15 percent per line.
                var vat = InvoiceRetList.GetAt(0).SalesTaxTotal.GetValue();

                // The QR payload is the TLV encoding of seller name, seller VAT number,
                // timestamp, gross total and VAT, produced as Base64 by ToBase64.
                TLVCls tlv = new TLVCls(companyName, taxNumber, timestamp, totalwithTax, vat);

                // A requested size of 1 by 1 lets the encoder fall back to its minimum image size;
                // the image is scaled up further down.
                Image imgCode = new iTextSharp.text.pdf.BarcodeQRCode(tlv.ToBase64(), 1, 1, null).GetImage();
                PdfPCell qrCodeCell = new PdfPCell(imgCode);
                qrCodeCell.Border = 0;
                qrCodeCell.HorizontalAlignment = 1;
                qrCodeCell.VerticalAlignment = Element.ALIGN_BOTTOM;
                // The QR code is the fourth merchant cell when terms exist and the third
                // otherwise.
                merInfoTable.AddCell(qrCodeCell);
                // The transaction ID takes the last merchant cell, below the QR code.
                txt = "Ref.  " + InvoiceRetList.GetAt(0).TxnID.GetValue().ToString();
                var cel4 = new PdfPCell(new Phrase(txt, fontSiza9));
                cel4.HorizontalAlignment = 1;
                merInfoTable.AddCell(cel4);
                //---------------================Items Details---==============
                PdfPTable detTable = new PdfPTable(7);
                // Every row of this seven-column table must get exactly seven cells, in the header
                // order below. The loop body adds one cell per header for each plain line.
                detTable.WidthPercentage = 100;
                detTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                detTable.SpacingBefore = 20f;
                detTable.SpacingAfter = 20f;
                // Widths are assigned to columns in the order cells are added, and right-to-left
                // direction puts the first column on the right.
                float[] widths2 = new float[] { 1.3f, 3.8f, 1.0f, 1.2f, 1.2f, 1.2f, 1.2f };
                detTable.SetWidths(widths2);
                // From right to left, the headers are: total with VAT, total, tax, unit price,
                // quantity, description and item code.
                txt = "المجموع مع ضريبة / Total with VAT";
                var cel92 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel92.BackgroundColor = new BaseColor(210, 210, 210);
                cel92.HorizontalAlignment = 1;
                detTable.AddCell(cel92);

                txt = "المجموع / Total";
                var cel9 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel9.BackgroundColor = new BaseColor(210, 210, 210);
                cel9.HorizontalAlignment = 1;
                detTable.AddCell(cel9);

                txt = "قيمة الضريبة / Tax Amount";
                var cel10 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel10.BackgroundColor = new BaseColor(210, 210, 210);
                cel10.HorizontalAlignment = 1;
                detTable.AddCell(cel10);

                txt = "سعر الوحدة / U.P ";
                var cel6 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel6.BackgroundColor = new BaseColor(210, 210, 210);
                cel6.HorizontalAlignment = 1;
                detTable.AddCell(cel6);


                txt = "الكمية / Quantity";
                var cel7 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel7.BackgroundColor = new BaseColor(210, 210, 210);
                cel7.HorizontalAlignment = 1;
                detTable.AddCell(cel7);

                txt = "الوصف / Description";
                var cel8 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel8.BackgroundColor = new BaseColor(210, 210, 210);
                cel8.HorizontalAlignment = 1;
                detTable.AddCell(cel8);

                txt = "رقم الخدمة / Item Code";
                var cel5 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                cel5.BackgroundColor = new BaseColor(210, 210, 210);
                cel5.HorizontalAlignment = 1;
                detTable.AddCell(cel5);
                // n indexes the pre-collected descriptions. It advances only for lines that carry
                // a Desc, keeping the two lists in step.
                int n = 0;
                // ORInvoiceLineRetList mixes plain lines and group lines. Only entries with
                // InvoiceLineRet set produce a row, so group entries add nothing.
                for (int i = 0; i < InvoiceRetList.GetAt(0).ORInvoiceLineRetList.Count; i++)
                {
                    if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet != null)
                    {
                        double count;
                        // A line without an Amount gets a single space in its three money cells
                        // instead of a number.
                        if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount != null)
                        {
                            // count starts as the stored line Amount, before any gross-up.
                            count = InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                            if (InvoiceRetList.GetAt(0).SalesTaxTotal != null)
                            {
                                if (InvoiceRetList.GetAt(0).SalesTaxTotal.GetValue() != 0)
                                {
                                    // A sales tax code named "Non" marks an untaxed line. Any
                                    // other name is treated as taxed at 15 percent, but only when
                                    // the invoice's SalesTaxTotal is not zero.
                                    if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.SalesTaxCodeRef.FullName.GetValue() != "Non")
                                    {
                                        // An amount of 200 on a taxed line shows 230.00. {0:N}
                                        // also adds group separators and two decimals under the
                                        // current culture, so 1234.5 prints as 1,234.50 in English
                                        // cultures.
                                        count = count * 1.15;
                                        txt = string.Format("{0:N}", count);
                                    }
                                    else
                                        txt = string.Format("{0:N}", count);
                                }
                                else
                                    txt = string.Format("{0:N}", count);
                            }
                        }
                        else
                            txt = " ";
                        // The first cell added in each row lands in the rightmost column, Total
                        // with VAT.
                        var cell = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cell.HorizontalAlignment = 1;
                        detTable.AddCell(cell);

                        // The Total column shows the stored line Amount before tax, unchanged.
                        if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount != null)
                            txt = string.Format("{0:N}", InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue());
                        else
                            txt = " ";
                        var cel5A = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cel5A.HorizontalAlignment = 1;
                        detTable.AddCell(cel5A);
                        if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount != null)
                        {
                            if (InvoiceRetList.GetAt(0).SalesTaxTotal.GetValue() != 0)
                            {
                                if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.SalesTaxCodeRef.FullName.GetValue() != "Non")
                                {
                                    var lineTax = InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Amount.GetValue();
                                    // Tax is 15 percent of the line Amount, so 200 gives 30.00. An
                                    // untaxed line or a zero invoice tax prints "0".
                                    lineTax = lineTax * 0.15;
                                    txt = string.Format("{0:N}", lineTax);
                                }
                                else
                                    txt = "0";
                            }
                            else
                                txt = "0";
                        }
                        else
                            txt = " ";

                        var cell3 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cell3.HorizontalAlignment = 1;
                        detTable.AddCell(cell3);

                        // Only the Rate branch of ORRate is printed; a line priced through another
                        // branch leaves the unit price blank.
                        if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate != null)
                        {
                            if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate != null)
                                txt = string.Format("{0:N}", InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ORRate.Rate.GetValue());
                            else
                                txt = " ";
                        }
                        else
                            txt = " ";
                        var cell6 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                        cell6.HorizontalAlignment = 1;
                        detTable.AddCell(cell6);

                        if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Quantity != null)
                        {
                            // GetAsString prints the quantity as stored rather than through {0:N},
                            // so no decimals are forced.
                            txt = InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Quantity.GetAsString();
                        }
                        else
                            txt = " ";
                        var cella = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cella.HorizontalAlignment = 1;
                        detTable.AddCell(cella);

                        if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.Desc != null)
                        {
                            // With lines that carry a Desc, none, and a Desc, the first and third
                            // lines read lineDescriptions[0] and [1], and the second prints a
                            // blank.
                            txt = lineDescriptions[n];
                            n++;
                        }
                        else
                            txt = " ";
                        var cellb = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cellb.HorizontalAlignment = 1;
                        detTable.AddCell(cellb);

                        // The item's full name fills the leftmost column, Item Code.
                        if (InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ItemRef != null)
                        {
                            txt = InvoiceRetList.GetAt(0).ORInvoiceLineRetList.GetAt(i).InvoiceLineRet.ItemRef.FullName.GetValue();
                        }
                        else
                            txt = " ";
                        var cellc = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cellc.HorizontalAlignment = 1;
                        detTable.AddCell(cellc);
                    }
                }
                //---------------================Footer other---==============
                float[] widths3 = new float[] { 1.0f, 2.0f };

                PdfPTable footerTable = new PdfPTable(2);
                // Widths 1:2 split the page. billToInfoTable, added first, takes the right-hand
                // third, and merInfoTable takes the left two thirds.
                footerTable.SetWidths(widths3);
                footerTable.WidthPercentage = 100;
                footerTable.HorizontalAlignment = 2;
                footerTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                // Adding a PdfPTable as a cell nests it, so both inner tables render side by side
                // in one footerTable row.
                footerTable.AddCell(billToInfoTable);
                footerTable.AddCell(merInfoTable);
                //---------------================Totals---==============
                float[] widths5 = new float[] { 2.0f, 1.0f };

                // A half-width totals table aligned to the left. The value cell is added first, so
                // it lands on the right of each row.
                PdfPTable totalTable = new PdfPTable(2);
                totalTable.SetWidths(widths5);
                totalTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                totalTable.WidthPercentage = 50;
                totalTable.HorizontalAlignment = 0;
                // The subtotal is guarded with IsSet here and falls back to 0.
                double count1 = InvoiceRetList.GetAt(0).Subtotal.IsSet() ? InvoiceRetList.GetAt(0).Subtotal.GetValue() : 0;
                txt = string.Format("{0:N}", count1);
                // Totals carry a " SAR" suffix, so 1150 prints as "1,150.00 SAR" in English
                // cultures.
                txt = txt + " SAR";
                var celt1 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                celt1.HorizontalAlignment = 0;
                totalTable.AddCell(celt1);
                txt = "Total exclusive VAT / المجموع بدون الضريبة";
                var celt2 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                celt2.HorizontalAlignment = 0;
                totalTable.AddCell(celt2);

                // count2 also falls back to 0 when SalesTaxTotal is unset, which selects the 0%
                // label.
                double count2 = InvoiceRetList.GetAt(0).SalesTaxTotal.IsSet() ? InvoiceRetList.GetAt(0).SalesTaxTotal.GetValue() : 0;
                txt = string.Format("{0:N}", count2);
                txt = txt + " SAR";
                var celt3 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                celt3.HorizontalAlignment = 0;
                totalTable.AddCell(celt3);
                // The label reflects only whether tax exists: any positive tax total reads 15%,
                // and zero reads 0%.
                if (count2 > 0)
                    txt = "VAT / ضريبة القيمة المضافة  (15%)";
                else
                    txt = "VAT / ضريبة القيمة المضافة  (0%)";
                var celt4 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                celt4.HorizontalAlignment = 1;
                totalTable.AddCell(celt4);

                // The grand total recomputes Subtotal plus SalesTaxTotal, the same sum used for
                // the QR total.
                double count3 = InvoiceRetList.GetAt(0).Subtotal.GetValue() + InvoiceRetList.GetAt(0).SalesTaxTotal.GetValue();
                txt = string.Format("{0:N}", count3);
                txt = txt + " SAR";
                var celt5 = new PdfPCell(new Phrase(5, txt, fontNormSize8Bold));
                celt5.HorizontalAlignment = 0;
                totalTable.AddCell(celt5);
                txt = "Total / الإجمالي";
                var celt6 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                celt6.HorizontalAlignment = 1;
                totalTable.AddCell(celt6);
                //---------------============== total with vat---==============

                PdfPTable totalTable1 = new PdfPTable(1);
                // totalTable1 holds a cell wrapping the footer image; the document below adds img2
                // itself.
                totalTable1.WidthPercentage = 100;
                totalTable1.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                //---------------==============add image footer---==============
                iTextSharp.text.Image img2 = iTextSharp.text.Image.GetInstance(footer_img_src);
                // A4 is 595 points wide, so a 575-point fit placed at x = 10 leaves 10 points on
                // each side.
                img2.ScaleToFit(575f, 300f);
                // Because the position is absolute, adding img2 to the document draws it 10 points
                // from the bottom-left corner of the current page, which is the last page.
                img2.SetAbsolutePosition(10, 10);

                var cel33A1 = new iTextSharp.text.pdf.PdfPCell(img2);
                cel33A1.Border = 0;
                cel33A1.HorizontalAlignment = 2;
                totalTable1.AddCell(cel33A1);
                // imgCode is scaled to 200 percent here, after qrCodeCell was built from it.
                imgCode.ScalePercent(200f);
                //---------------==============create file pdf---==============
                // The file is only created once the layout is built, so an error in the layout
                // leaves no open, empty PDF behind.
                var fs = new FileStream(pdfPath, FileMode.Create);
                // The writer has to be attached before Open so it receives everything added
                // afterwards.
                var writer = PdfWriter.GetInstance(doc1, fs);
                // Open must come before any Add. Content added after it flows across as many A4
                // pages as needed.
                doc1.Open();
                // Sections are added top to bottom: header, customer and merchant row, line table,
                // totals, then the footer image.
                doc1.Add(fileHearderTable);
                doc1.Add(footerTable);
                doc1.Add(detTable);
                doc1.Add(totalTable);
                doc1.Add(img2);
                // Closing the document writes the remaining pages and the trailer; the writer and
                // then the stream are closed after it.
                doc1.Close();
                writer.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// Mirrors PDF for the first credit memo, writing "&lt;RefNumber&gt;_memo_QR.pdf". It does
        /// not dump response.xml, it always adds the date and reference rows, and it negates the
        /// subtotal, tax and total before printing them and before building the QR.
        /// </summary>
        public void PDF_memo(IMsgSetResponse response, string customeFieldName = null, string customFieldValue = null)
        {
            string customerName = "";
            string companyName = "";
            string taxNumber = "";
            using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/company_name_text"))
            {
                companyName = outputFile.ReadLine();
                taxNumber = outputFile.ReadLine();
                outputFile.Close();
            }
            var docurment = XDocument.Parse(response.ToXMLString());
            // Descriptions come from CreditMemoRet and CreditMemoLineRet instead of the invoice
            // elements, joined and split the same way.
            var itemdesc = docurment.Root.Descendants("CreditMemoRet").Elements("CreditMemoLineRet").Elements("Desc");
            var item = "";
            foreach (XElement el in itemdesc)
            {
                // This repeats decodeArabic's re-decoding inline: the text is turned back into
                // 1252 bytes and read as 1256.
                string plainText = el.Value.ToString();
                Encoding win1252 = Encoding.GetEncoding(1252);
                Encoding win1256 = Encoding.GetEncoding(1256);
                byte[] win1252Bytes = win1252.GetBytes(plainText);
                string result = win1256.GetString(win1252Bytes);
                item = item + result + "\0";
            }
            // Same NUL split as in PDF, leaving an empty last entry.
            var lineDescriptions = item.Split('\0');
            // As in PDF, the last CustomerRef FullName found is kept.
            foreach (XElement el in docurment.Root.Descendants("CustomerRef").Descendants("FullName"))
            {
                string plainText = el.Value.ToString();
                Encoding win1252 = Encoding.GetEncoding(1252);
                Encoding win1256 = Encoding.GetEncoding(1256);
                byte[] win1252Bytes = win1252.GetBytes(plainText);
                customerName = win1256.GetString(win1252Bytes);
            }
            var customerAddress = "";
            foreach (XElement el in docurment.Root.Descendants("BillAddress"))
            {
                string plainText = el.Value.ToString();
                Encoding win1252 = Encoding.GetEncoding(1252);
                Encoding win1256 = Encoding.GetEncoding(1256);
                byte[] win1252Bytes = win1252.GetBytes(plainText);
                // Each BillAddress replaces the previous value here instead of being appended, so
                // only the last one found is kept, with no trailing space.
                customerAddress = win1256.GetString(win1252Bytes);
            }
            // Only GetAt(0), the first credit memo, is used, and an empty list produces no file.
            ICreditMemoRetList CreditMemoRetList = response.ResponseList.GetAt(0).Detail as ICreditMemoRetList;
            if (CreditMemoRetList.Count != 0)
            {
                BaseFont baseFont = BaseFont.CreateFont(Environment.GetEnvironmentVariable("windir") + "\\fonts\\Arial.ttf", "Identity-H", true);
                Font fontSiza9 = new Font(baseFont, 9f, Font.NORMAL);
                Font fontNormSize10Bold = new Font(baseFont, 10f, Font.BOLD, new BaseColor(0, 0, 0));
                // Here 9 pt bold takes the place of the invoice's 8 pt bold for line-table
                // headers, totals and the seller VAT number.
                Font fontNormSize9Bold = new Font(baseFont, 9f, Font.BOLD, new BaseColor(0, 0, 0));
                string pdfPath;
                using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/save_folder.txt"))
                {
                    // Same folder rule as invoices but with the "_memo_QR.pdf" suffix, so a memo
                    // and an invoice sharing a RefNumber do not overwrite each other.
                    pdfPath = outputFile.ReadLine() + "/" + CreditMemoRetList.GetAt(0).RefNumber.GetValue().ToString() + "_memo_QR.pdf";
                    outputFile.Close();
                }
                var doc1 = new Document(iTextSharp.text.PageSize.A4, 25, 25, 30, 30);
                string img_src;
                using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/img_file.txt"))
                {
                    img_src = outputFile.ReadLine();
                    outputFile.Close();
                }
                string footer_img_src;
                using (StreamReader outputFile = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/footer_file.txt"))
                {
                    footer_img_src = outputFile.ReadLine();
                    outputFile.Close();
                }
                float[] widths4 = new float[] { 1.0f, 3.0f };
                //---------------================File Header---------------
                PdfPTable fileHearderTable = new PdfPTable(2);

                fileHearderTable.SetWidths(widths4);
                fileHearderTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                fileHearderTable.WidthPercentage = 100;
                fileHearderTable.HorizontalAlignment = 1;

                iTextSharp.text.Image img1 = iTextSharp.text.Image.GetInstance(img_src);
                img1.ScaleToFit(300f, 200f);
                iTextSharp.text.pdf.PdfPCell imgCel = new iTextSharp.text.pdf.PdfPCell(img1);
                imgCel.Border = 0;
                imgCel.VerticalAlignment = Element.ALIGN_MIDDLE;
                fileHearderTable.AddCell(imgCel);

                // The title differs from the invoice title, while the layout below keeps the same
                // table structure.
                string txt = "مرتجع مبيعات - SALES RETURN";
                var celh1 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celh1.HorizontalAlignment = 1;
                celh1.VerticalAlignment = Element.ALIGN_MIDDLE;
                celh1.Border = 0;
                fileHearderTable.AddCell(celh1);

                //---------------================Customer Info-==============
                float[] widths = new float[] { 2.0f, 1.0f };
                PdfPTable billToInfoTable = new PdfPTable(2);
                billToInfoTable.SetWidths(widths);
                billToInfoTable.WidthPercentage = 65;
                billToInfoTable.HorizontalAlignment = 0;
                billToInfoTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;


                txt = "Customer Name \n اسم العميل";
                var celb1 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb1.BackgroundColor = new BaseColor(210, 210, 210);
                celb1.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb1);

                txt = customerName;
                var celb2 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                celb2.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb2);

                txt = "Customer address \n عنوان العميل";
                var celb3 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb3.BackgroundColor = new BaseColor(210, 210, 210);
                celb3.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb3);

                txt = customerAddress;
                var celb4 = new PdfPCell(new Phrase(txt, fontSiza9));
                celb4.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb4);
                //---------------==============Add AdditionalContactRef---==============
                string name2 = getLongArabicName(CreditMemoRetList.GetAt(0).CustomerRef.ListID.GetValue());
                // The extra-name row comes after the address row here, while PDF places it before
                // the address.
                if (name2 != "")
                {
                    txt = " اسم العميل";
                    var celb7 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb7.BackgroundColor = new BaseColor(210, 210, 210);
                    celb7.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb7);

                    txt = name2;
                    var celb8 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb8.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb8);
                }

                txt = "Customer VAT Num \n الرقم الضريبي للعميل";
                var celb5 = new PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb5.BackgroundColor = new BaseColor(210, 210, 210);
                celb5.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb5);

                txt = get_taxnum(CreditMemoRetList.GetAt(0).CustomerRef.ListID.GetValue());
                var celb6 = new PdfPCell(new Phrase(txt, fontSiza9));
                celb6.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb6);
                txt = "Invoice No. / رقم الفاتورة";
                var celb9 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb9.BackgroundColor = new BaseColor(210, 210, 210);
                celb9.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb9);

                txt = CreditMemoRetList.GetAt(0).RefNumber.GetValue().ToString();
                var celb10 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                celb10.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb10);
                //---------------==============AddDate Cell---==============
                txt = "Invoice Date / تاريخ الفاتورة";
                // The date rows reuse the invoice labels.
                var celb12 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb12.BackgroundColor = new BaseColor(210, 210, 210);
                celb12.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb12);

                // Date rows are always added, with IsSet choosing between the formatted date and a
                // single space, so the customer table has a fixed set of rows apart from the PO
                // number and the custom field.
                txt = CreditMemoRetList.GetAt(0).TxnDate.IsSet() ? CreditMemoRetList.GetAt(0).TxnDate.GetValue().ToString("yyyy - MM - dd") : " ";
                var celb13 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                celb13.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb13);

                txt = "Due Date / تاريخ الاستحقاق";
                var celb14 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb14.BackgroundColor = new BaseColor(210, 210, 210);
                celb14.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb14);

                txt = CreditMemoRetList.GetAt(0).DueDate.IsSet() ? CreditMemoRetList.GetAt(0).DueDate.GetValue().ToString("yyyy - MM - dd") : " ";
                var celb15 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                celb15.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb15);

                //---------------==============Ref Cell---==============

                txt = "Ref / رقم المرجع";
                var celb17 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                celb17.BackgroundColor = new BaseColor(210, 210, 210);
                celb17.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb17);

                // The transaction ID appears as a table row here instead of under the QR code.
                txt = CreditMemoRetList.GetAt(0).TxnID.GetValue().ToString();
                var celb18 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                celb18.HorizontalAlignment = 1;
                billToInfoTable.AddCell(celb18);

                if (CreditMemoRetList.GetAt(0).PONumber != null)
                {

                    txt = "P.O number / امر الشراء";
                    var celb19 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb19.BackgroundColor = new BaseColor(210, 210, 210);
                    celb19.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb19);

                    txt = CreditMemoRetList.GetAt(0).PONumber.GetValue().ToString();
                    var celb20 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb20.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb20);
                }
                if (customeFieldName != null)
                {
                    txt = customeFieldName;
                    var celb22 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                    celb22.BackgroundColor = new BaseColor(210, 210, 210);
                    celb22.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb22);

                    txt = customFieldValue;
                    var celb23 = new iTextSharp.text.pdf.PdfPCell(new Phrase(txt, fontSiza9));
                    celb23.HorizontalAlignment = 1;
                    billToInfoTable.AddCell(celb23);
                }
                //---------------================Merchant Info--==============
                PdfPTable merInfoTable = new PdfPTable(1);
                merInfoTable.WidthPercentage = 35;
                merInfoTable.HorizontalAlignment = 2;
                merInfoTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                txt = companyName;
                var cel1 = new PdfPCell(new Phrase(5, txt, fontNormSize10Bold));
                cel1.HorizontalAlignment = 1;
                cel1.BorderColor = new BaseColor(255, 255, 255);
                merInfoTable.AddCell(cel1);
                

                txt = taxNumber;
                var cel2 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel2.HorizontalAlignment = 1;
                cel2.BorderColor = new BaseColor(100, 100, 100);
                merInfoTable.AddCell(cel2);
                string paymentTerms = " ";
                if (CreditMemoRetList.GetAt(0).TermsRef != null)
                {

                    paymentTerms = CreditMemoRetList.GetAt(0).TermsRef.FullName.GetValue();
                    txt = "Terms / شروط الدفع \n" + paymentTerms;
                    var cel3 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                    cel3.HorizontalAlignment = 1;
                    cel3.BorderColor = new BaseColor(100, 100, 100);
                    merInfoTable.AddCell(cel3);
                }
                // The same three QR inputs as in PDF, taken from the credit memo.
                var timestamp = CreditMemoRetList.GetAt(0).TxnDate.GetValue();
                var totalwithTax = CreditMemoRetList.GetAt(0).Subtotal.GetValue() + CreditMemoRetList.GetAt(0).SalesTaxTotal.GetValue();
                // With a stored Subtotal of 500 and SalesTaxTotal of 75, the QR total is (500 +
                // 75) × -1 = -575, and the VAT below becomes -75.
                totalwithTax = totalwithTax * -1;
                var vat = CreditMemoRetList.GetAt(0).SalesTaxTotal.GetValue();
                vat = vat * -1;
                TLVCls tlv = new TLVCls(companyName, taxNumber, timestamp, totalwithTax, vat);
                Image imgCode = new iTextSharp.text.pdf.BarcodeQRCode(tlv.ToBase64(), 1, 1, null).GetImage();
                PdfPCell qrCodeCell = new PdfPCell(imgCode);
                qrCodeCell.Border = 0;
                qrCodeCell.HorizontalAlignment = 1;
                qrCodeCell.VerticalAlignment = Element.ALIGN_BOTTOM;
                merInfoTable.AddCell(qrCodeCell);
                //---------------================Items Details---==============
                PdfPTable detTable = new PdfPTable(7);
                detTable.WidthPercentage = 100;
                detTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                detTable.SpacingBefore = 20f;
                detTable.SpacingAfter = 20f;
                float[] widths2 = new float[] { 1.3f, 3.8f, 1.0f, 1.2f, 1.2f, 1.2f, 1.2f };
                detTable.SetWidths(widths2);
                txt = "المجموع مع ضريبة / Total with VAT";
                var cel92 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel92.BackgroundColor = new BaseColor(210, 210, 210);
                cel92.HorizontalAlignment = 1;
                detTable.AddCell(cel92);

                txt = "المجموع / Total";
                var cel9 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel9.BackgroundColor = new BaseColor(210, 210, 210);
                cel9.HorizontalAlignment = 1;
                detTable.AddCell(cel9);

                txt = "قيمة الضريبة / Tax Amount";
                var cel10 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel10.BackgroundColor = new BaseColor(210, 210, 210);
                cel10.HorizontalAlignment = 1;
                detTable.AddCell(cel10);

                txt = "سعر الوحدة / P.E";
                var cel6 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel6.BackgroundColor = new BaseColor(210, 210, 210);
                cel6.HorizontalAlignment = 1;
                detTable.AddCell(cel6);


                txt = "الكمية / Quantity";
                var cel7 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel7.BackgroundColor = new BaseColor(210, 210, 210);
                cel7.HorizontalAlignment = 1;
                detTable.AddCell(cel7);

                txt = "الوصف / Description";
                var cel8 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel8.BackgroundColor = new BaseColor(210, 210, 210);
                cel8.HorizontalAlignment = 1;
                detTable.AddCell(cel8);

                txt = "رقم الخدمة / Item Code";
                var cel5 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                cel5.BackgroundColor = new BaseColor(210, 210, 210);
                cel5.HorizontalAlignment = 1;
                detTable.AddCell(cel5);
                int n = 0;
                // Entries where CreditMemoLineRet is null, the group entries, add no row, as in
                // PDF.
                for (int i = 0; i < CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.Count; i++)
                {
                    if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet != null)
                    {
                        double count;
                        if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Amount != null)
                        {
                            count = CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Amount.GetValue();
                            // Same 15 percent gross-up rule as the invoice lines, applied to the
                            // stored memo amounts without negation.
                            if (CreditMemoRetList.GetAt(0).SalesTaxTotal.GetValue() != 0)
                            {
                                if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.SalesTaxCodeRef.FullName.GetValue() != "Non")
                                {
                                    count = count * 1.15;
                                    txt = string.Format("{0:N}", count);
                                }
                                else
                                    txt = string.Format("{0:N}", count);
                            }
                            else
                                txt = string.Format("{0:N}", count);
                        }
                        else
                            txt = " ";
                        var cell = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cell.HorizontalAlignment = 1;
                        detTable.AddCell(cell);

                        if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Amount != null)
                            txt = string.Format("{0:N}", CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Amount.GetValue());
                        else
                            txt = " ";
                        var cel5A = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cel5A.HorizontalAlignment = 1;
                        detTable.AddCell(cel5A);
                        if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Amount != null)
                        {
                            if (CreditMemoRetList.GetAt(0).SalesTaxTotal.GetValue() != 0)
                            {
                                if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.SalesTaxCodeRef.FullName.GetValue() != "Non")
                                {
                                    var lineTax = CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Amount.GetValue();
                                    lineTax = lineTax * 0.15;
                                    txt = string.Format("{0:N}", lineTax);
                                }
                                else
                                    txt = "0";
                            }
                            else
                                txt = "0";
                        }
                        else
                            txt = " ";
                        var cell3 = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cell3.HorizontalAlignment = 1;
                        detTable.AddCell(cell3);

                        if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.ORRate != null)
                        {
                            // Rate is printed with the default ToString, so 12.5 prints as 12.5
                            // rather than 12.50.
                            if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.ORRate.Rate != null)
                                txt = CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.ORRate.Rate.GetValue().ToString();
                            else
                                txt = " ";
                        }
                        else
                            txt = " ";
                        var cell6 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                        cell6.HorizontalAlignment = 1;
                        detTable.AddCell(cell6);

                        if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Quantity != null)
                        {
                            txt = CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Quantity.GetAsString();
                        }
                        else
                            txt = " ";
                        var cella = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cella.HorizontalAlignment = 1;
                        detTable.AddCell(cella);

                        if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.Desc != null)
                        {
                            txt = lineDescriptions[n];
                            n++;
                        }
                        else
                            txt = " ";
                        var cellb = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cellb.HorizontalAlignment = 1;
                        detTable.AddCell(cellb);

                        if (CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.ItemRef != null)
                        {
                            txt = CreditMemoRetList.GetAt(0).ORCreditMemoLineRetList.GetAt(i).CreditMemoLineRet.ItemRef.FullName.GetValue();
                        }
                        else
                            txt = " ";
                        var cellc = new iTextSharp.text.pdf.PdfPCell(new Phrase(5, txt, fontSiza9));
                        cellc.HorizontalAlignment = 1;
                        detTable.AddCell(cellc);
                    }
                }
                //---------------================Footer other---==============
                float[] widths3 = new float[] { 1.0f, 2.0f };

                PdfPTable footerTable = new PdfPTable(2);
                footerTable.SetWidths(widths3);
                footerTable.WidthPercentage = 100;
                footerTable.HorizontalAlignment = 2;
                footerTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                footerTable.AddCell(billToInfoTable);
                footerTable.AddCell(merInfoTable);
                //---------------================Totals---==============
                float[] widths5 = new float[] { 2.0f, 1.0f };

                PdfPTable totalTable = new PdfPTable(2);
                totalTable.SetWidths(widths5);
                totalTable.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                totalTable.WidthPercentage = 50;
                totalTable.HorizontalAlignment = 0;
                // Totals are negated and printed without the SAR suffix: stored values 500 and 75
                // print as -500.00, -75.00 and -575.00.
                double count1 = CreditMemoRetList.GetAt(0).Subtotal.GetValue() * -1;
                txt = string.Format("{0:N}", count1);
                var celt1 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                celt1.HorizontalAlignment = 0;
                totalTable.AddCell(celt1);
                txt = "Total exclusive VAT / المجموع بدون الضريبة";
                var celt2 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                celt2.HorizontalAlignment = 0;
                totalTable.AddCell(celt2);

                double count2 = CreditMemoRetList.GetAt(0).SalesTaxTotal.GetValue() * -1;
                txt = string.Format("{0:N}", count2);
                var celt3 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                celt3.HorizontalAlignment = 0;
                totalTable.AddCell(celt3);
                // Because the tax is negated, the 15% label appears only when the stored
                // SalesTaxTotal is negative.
                if (count2 > 0)
                    txt = "VAT / ضريبة القيمة المضافة  (15%)";
                else
                    txt = "VAT / ضريبة القيمة المضافة  (0%)";
                var celt4 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                celt4.HorizontalAlignment = 1;
                totalTable.AddCell(celt4);

                double count3 = (CreditMemoRetList.GetAt(0).Subtotal.GetValue() + CreditMemoRetList.GetAt(0).SalesTaxTotal.GetValue()) * -1;
                txt = string.Format("{0:N}", count3);
                var celt5 = new PdfPCell(new Phrase(5, txt, fontNormSize9Bold));
                celt5.HorizontalAlignment = 0;
                totalTable.AddCell(celt5);
                txt = "Total / الإجمالي";
                var celt6 = new PdfPCell(new Phrase(5, txt, fontSiza9));
                celt6.HorizontalAlignment = 1;
                totalTable.AddCell(celt6);
                //---------------============== total with vat---==============

                PdfPTable totalTable1 = new PdfPTable(1);
                totalTable1.WidthPercentage = 100;
                totalTable1.RunDirection = PdfWriter.RUN_DIRECTION_RTL;
                //---------------==============add image footer---==============
                iTextSharp.text.Image img2 = iTextSharp.text.Image.GetInstance(footer_img_src);
                // Same size and absolute placement as the invoice footer image.
                img2.ScaleToFit(575f, 300f);
                img2.SetAbsolutePosition(10, 10);

                var cel33A1 = new iTextSharp.text.pdf.PdfPCell(img2);
                cel33A1.Border = 0;
                cel33A1.HorizontalAlignment = 2;
                totalTable1.AddCell(cel33A1);
                //---------------============ scalePercent1 ---==============

                imgCode.ScalePercent(200f);
                //---------------============ create pdf file ---==================
                // The file is only created once the layout is built, so an error in the layout
                // leaves no open, empty PDF behind.
                var fs = new FileStream(pdfPath, FileMode.Create);
                // As in PDF, the writer is attached before Open, and the document, writer and
                // stream are closed in that order.
                var writer = PdfWriter.GetInstance(doc1, fs);
                doc1.Open();
                doc1.Add(fileHearderTable);
                doc1.Add(footerTable);
                doc1.Add(detTable);
                doc1.Add(totalTable);
                doc1.Add(img2);
                doc1.Close();
                writer.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// Reinterprets text whose bytes are Windows-1256 but were read as Windows-1252. Each
        /// character becomes its 1252 byte, and that byte is read under 1256. For example, 'Ç'
        /// becomes 0xC7, which 1256 reads as Arabic alef. ASCII passes through unchanged because
        /// both code pages share it. Characters with no 1252 byte, such as Arabic letters that were
        /// already decoded correctly, come out as '?' under the default replacement fallback.
        /// </summary>
        private string decodeArabic(string orgString)
        {
            Encoding win1252 = Encoding.GetEncoding(1252);
            Encoding win1256 = Encoding.GetEncoding(1256);
            byte[] win1252Bytes = win1252.GetBytes(orgString);
            return win1256.GetString(win1252Bytes);
        }
        /// <summary>
        /// Returns the decoded ContactValue of every additional contact named "Other 1" for the
        /// customer, each followed by a space. Two values "X" and "Y" give "X Y ", and none gives
        /// "".
        /// </summary>
        private string getLongArabicName(string customerID)
        {
            // Each lookup opens its own session, so one PDF call opens and closes two sessions:
            // one here and one in get_taxnum.
            connectToQB();
            IMsgSetRequest requestMsgSet = sessionManager.getMsgSetRequest();
            // roeContinue lets later requests in the set run after an error; this set holds a
            // single customer query.
            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
            ICustomerQuery custQueryRqs = requestMsgSet.AppendCustomerQueryRq();

            /* use a particular customer by ListID */
            custQueryRqs.ORCustomerListQuery.ListIDList.Add(customerID);

            /* making sure we have the element we want to retrieve in the response */
            custQueryRqs.IncludeRetElementList.Add("AdditionalContactRef");

            // If the request throws, processRequestFromQB shows the message and returns null.
            IMsgSetResponse responseMsgSet = processRequestFromQB(requestMsgSet);
            // The session is closed before parsing, since the response XML is already in hand.
            disconnectFromQB();
            // The string cast on ContactName gives null when that element is missing, which simply
            // fails the comparison.
            var contactValues = XDocument.Parse(responseMsgSet.ToXMLString()).Root.Descendants("AdditionalContactRef").Where(c => (string)c.Element("ContactName") == "Other 1").Select(c => c.Element("ContactValue").Value + " ");
            var longName = "";
            foreach (string el in contactValues)
            {
                longName = longName + decodeArabic(el);
            }
            return longName;
        }
        /// <summary>
        /// Errors while getting the session are shown in a message box and swallowed, so callers go
        /// on with whatever sessionManager then holds.
        /// </summary>
        private void connectToQB()
        {
            try
            {
                sessionManager = SessionManager.getInstance();

                /* get QB version information to be used in generation of QBXML request */
                maxVersion = sessionManager.QBsdkMajorVersion;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

        }

        /// <summary>
        /// Returns the response, or null after showing the error message.
        /// </summary>
        private IMsgSetResponse processRequestFromQB(IMsgSetRequest requestSet)
        {
            try
            {
                return sessionManager.doRequest(true, ref requestSet);

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns the customer's AccountNumber, or an empty string when the field is absent; PDF
        /// and PDF_memo print it as the customer VAT number.
        /// </summary>
        private string get_taxnum(string customerID)
        {
            // Same session pattern as getLongArabicName, but the query asks only for
            // AccountNumber.
            connectToQB();
            IMsgSetRequest requestMsgSet = sessionManager.getMsgSetRequest();
            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
            ICustomerQuery custQueryRqs = requestMsgSet.AppendCustomerQueryRq();

            /* use a particular customer by ListID */
            custQueryRqs.ORCustomerListQuery.ListIDList.Add(customerID);

            /* making sure we have the element we want to retrieve in the response */
            custQueryRqs.IncludeRetElementList.Add("AccountNumber");

            IMsgSetResponse responseMsgSet = processRequestFromQB(requestMsgSet);
            disconnectFromQB();
            // The first response's detail is read as a customer list, and its first customer is
            // used, matching the single ListID queried.
            ICustomerRetList CustomerRetList = responseMsgSet.ResponseList.GetAt(0).Detail as ICustomerRetList;
            string tax_number="";
            // AccountNumber is null when the customer record holds no value, which leaves the
            // empty default.
            if (CustomerRetList.GetAt(0).AccountNumber != null)
            {
                tax_number = CustomerRetList.GetAt(0).AccountNumber.GetValue();
            }
            return tax_number;
        }

        /// <summary>
        /// Ends the session, closes the connection, then clears the handle. A failure in either
        /// call shows a message and leaves sessionManager set.
        /// </summary>
        private void disconnectFromQB()
        {
            if (sessionManager != null)
            {
                try
                {
                    /* Disconnect from QuickBooks */
                    sessionManager.endSession();
                    sessionManager.closeConnection();
                    // Clearing the field means the next connectToQB fetches the instance again,
                    // and a repeated disconnect does nothing.
                    sessionManager = null;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
    }

}
