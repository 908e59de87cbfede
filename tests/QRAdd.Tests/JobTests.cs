/*
 * Drives the program end to end through its windows and checks what it writes: the licence window,
 * the settings buttons, the invoice and sales-return PDFs read back word by word and through their
 * QR code, the UBL XML files, the message for a number that cannot be used, and the QR payload
 * encoding on its own. Every test that presses a document button first writes the settings with
 * BehindLicenceCheck. It then fills the main window's text boxes in order and clicks through
 * ClickInMainWindow, whose return value counts the modal windows that opened. Expected figures
 * come from the sample company that ProgramTest points the program at.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace QRAdd.Tests
{
    public class JobTests : ProgramTest
    {
        /// <summary>
        /// Namespaces of the UBL aggregate and basic elements, used to find elements in the XML the
        /// program writes.
        /// </summary>
        private static readonly XNamespace Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        private static readonly XNamespace Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";

        [Fact]
        public void LicenceWindowRefusesANumberTheServerDoesNotConfirm()
        {
            // Only the empty settings folder is made, so the licence window starts with nothing
            // saved, and the last assert can check that no company file was written.
            Directory.CreateDirectory(Settings);
            bool mainWindowOpened = false;
            int dialogs = OnUiThread(() =>
            {
                var licenceWindow = new Authenticator();
                licenceWindow.Show();
                // Single fails the test unless the licence window has exactly one text box among
                // its direct children.
                licenceWindow.Controls.OfType<TextBox>().Single().Text = SellerVat;
                Click(licenceWindow, "Check");
                // Read inside the action, before OnUiThread closes every open form, so it shows
                // whether the click itself opened a main window.
                mainWindowOpened = Application.OpenForms.OfType<MainForm>().Any();
            });
            Assert.False(mainWindowOpened);
            // At least one modal window, such as a message, must have opened and been closed by
            // OnUiThread's default answer.
            Assert.True(dialogs >= 1);
            Assert.False(File.Exists(Path.Combine(Settings, "company_name_text")));
        }

        [Fact]
        public void SettingsButtonsWriteTheSaveFolderAndFullImagePaths()
        {
            // Handed out in click order: the first Open dialog gets the logo path and the second
            // gets the footer path.
            var images = new[] { Logo, Footer };
            int picked = 0;
            OnUiThread(() =>
            {
                var form = new MainForm();
                form.Show();
                Click(form, "Save folder");
                Click(form, "Logo image");
                Click(form, "Footer image");
            }, dialog =>
            {
                if (dialog.Text == "Open")
                {
                    // The file name box is taken to be the one editable combo box of exactly the
                    // ComboBox type, so combo boxes of derived types in the dialog are passed
                    // over.
                    Descendants(dialog).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = images[picked++];
                    Click(dialog, "Open");
                }
                else
                {
                    var folders = Descendants(dialog).OfType<TreeView>().Single();
                    // Selects the child of the first root node whose text is Personal, which the
                    // first assert expects back as the Personal special folder path.
                    folders.SelectedNode = folders.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Personal");
                    Click(dialog, "OK");
                }
            });
            // Each settings file must hold exactly one line, the chosen path.
            Assert.Equal(new[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal) }, File.ReadAllLines(Path.Combine(Settings, "save_folder.txt")));
            Assert.Equal(new[] { Logo }, File.ReadAllLines(Path.Combine(Settings, "img_file.txt")));
            Assert.Equal(new[] { Footer }, File.ReadAllLines(Path.Combine(Settings, "footer_file.txt")));
        }

        [Fact]
        public void InvoicePdfShowsLinesTotalsCustomerAndQrCode()
        {
            BehindLicenceCheck();
            // The three texts go into the first three text boxes in the form's control order, and
            // zero means no modal window opened during the job.
            Assert.Equal(0, ClickInMainWindow("Invoice PDF", "1001", "Project", "P-77"));
            string pdf = Path.Combine(SaveFolder, "1001_invoice_QR.pdf");
            string[] words = Words(pdf);
            // The S line: 1,000.00 net, 150.00 tax, 1,150.00 with VAT; the Non line untaxed.
            Assert.Equal(new[] { "CONS-01", "استشارية", "خدمات", "2", "500.00", "150.00", "1,000.00", "1,150.00" }, Arabic(Row(words, "CONS-01", 8)));
            // Rows are the eight words starting at the item code: code, description words,
            // quantity, price, tax, net and total. Arabic is applied only to the CONS-01 row
            // because the other row is compared as read.
            Assert.Equal(new[] { "FEE-02", "Government", "fee", "1", "200.00", "0", "200.00", "200.00" }, Row(words, "FEE-02", 8));
            // 2,000.00 matches the LineExtensionAmount the UBL test expects for the same invoice,
            // and 2,150.00 adds the 150.00 tax to it.
            Assert.Equal(new[] { "SAR", "2,000.00" }, Row(words, "SAR", 2));
            Assert.Contains("2,150.00", words);
            Assert.Contains("1001", words);
            Assert.Contains("300123456700003", words);
            // The texts typed into the second and third boxes must be read as neighbouring words,
            // with P-77 first.
            Assert.Equal(new[] { "P-77", "Project" }, Row(words, "P-77", 2));
            Assert.Contains("القابضة", Arabic(words));
            var qr = QrPayload(pdf);
            // Tags 1 to 5 of the QR payload are seller name, VAT number, timestamp with a Z
            // suffix, total with tax, and tax. The amounts carry two decimals and no group
            // separator, unlike the printed 2,150.00.
            Assert.Equal(new[] { SellerName, SellerVat, "2026-11-02T00:00:00Z", "2150.00", "150.00" }, Enumerable.Range(1, 5).Select(tag => qr[tag]));
        }

        [Fact]
        public void InvoicePdfForACustomerWithoutVatNumberOrOtherNameLeavesThemOut()
        {
            BehindLicenceCheck();
            ClickInMainWindow("Invoice PDF", "1002");
            string[] words = Words(Path.Combine(SaveFolder, "1002_invoice_QR.pdf"));
            // The number 300123456700003, printed on invoice 1001, must be absent here.
            Assert.DoesNotContain("300123456700003", words);
            // With a value argument, Assert.Single passes only when exactly one word equals it
            // once Arabic has restored the written form.
            Assert.Single(Arabic(words), "اسم");
            // Only the number box is filled this time, so the Project text typed for invoice 1001
            // must not appear.
            Assert.DoesNotContain("Project", words);
            // The date is read as five words: its three numbers and the two dashes between them.
            Assert.Equal(new[] { "06", "-", "11", "-", "2026" }, Row(words, "06", 5));
        }

        [Fact]
        public void InvoicePdfKeepsEachLineItsOwnDescriptionPastGroupLinesAndPercentSigns()
        {
            BehindLicenceCheck();
            ClickInMainWindow("Invoice PDF", "1003");
            string[] words = Words(Path.Combine(SaveFolder, "1003_invoice_QR.pdf"));
            // The description keeps its 100% sign and is followed straight by the quantity, so no
            // other line's text has crept into this row.
            Assert.Equal(new[] { "STAMP-05", "Revenue", "stamp", "100%", "fee", "1" }, Row(words, "STAMP-05", 6));
            Assert.Equal(new[] { "FRT-09", "Sea", "freight", "1" }, Row(words, "FRT-09", 4));
        }

        [Fact]
        public void SalesReturnPdfShowsTheMemoWithNegatedTotals()
        {
            BehindLicenceCheck();
            // Zero means no message window; the memo goes to the save folder as the number with a
            // _memo_QR.pdf suffix.
            Assert.Equal(0, ClickInMainWindow("Sales return PDF", "501"));
            string pdf = Path.Combine(SaveFolder, "501_memo_QR.pdf");
            string[] words = Words(pdf);
            // -1 times the price of 500 gives -500.00 net and -75.00 tax at 15 percent, -575.00 in
            // all. The price is printed without decimals in this document.
            Assert.Equal(new[] { "CONS-01", "استشارية", "خدمات", "إرجاع", "-1", "500", "-75.00", "-500.00", "-575.00" }, Arabic(Row(words, "CONS-01", 9)));
            Assert.Contains("501", words);
            Assert.Contains("600.00", words);
            // The positive totals 600.00 and 675.00 differ by the 75.00 tax.
            Assert.Contains("675.00", words);
            Assert.Contains("300123456700003", words);
            var qr = QrPayload(pdf);
            // The QR amounts are positive even though the memo lines are negative.
            Assert.Equal(new[] { "2026-11-10T00:00:00Z", "675.00", "75.00" }, new[] { qr[3], qr[4], qr[5] });
            Assert.Equal(new[] { "FEE-02", "Government", "fee", "refund", "100%" }, Row(words, "FEE-02", 5));
        }

        [Fact]
        public void UblXmlHasTaxSubtotalsByCategoryAndTheMonetaryTotals()
        {
            BehindLicenceCheck();
            Assert.Equal(0, ClickInMainWindow("UBL XML", "1001"));
            var invoice = XDocument.Load(Path.Combine(SaveFolder, "1001.xml")).Root;
            Assert.Equal("{urn:oasis:names:specification:ubl:schema:xsd:Invoice-2}Invoice", invoice.Name.ToString());
            // Each subtotal is reduced to category ID, taxable amount, tax amount and exemption
            // code. A missing code element casts to null, which string.Join writes as empty, hence
            // the trailing space in the S entry.
            var subtotals = invoice.Elements(Cac + "TaxTotal").First().Elements(Cac + "TaxSubtotal").Select(s => string.Join(" ",
                (string)s.Element(Cac + "TaxCategory").Element(Cbc + "ID"),
                (decimal)s.Element(Cbc + "TaxableAmount"),
                (decimal)s.Element(Cbc + "TaxAmount"),
                (string)s.Element(Cac + "TaxCategory").Element(Cbc + "TaxExemptionReasonCode")));
            // The taxable amounts add to 1800 against a LineExtensionAmount of 2000, so 200 falls
            // in no subtotal of this invoice. All tax is on S: 15% of 1000 is 150.
            Assert.Equal(new[] { "S 1000 150 ", "Z 300 0 VATEX-SA-32", "E 500 0 VATEX-SA-29" }, subtotals);
            Assert.Equal("0100100", (string)invoice.Element(Cbc + "InvoiceTypeCode").Attribute("name"));
            // The customer part must contain no PartyTaxScheme element at any depth.
            Assert.Empty(invoice.Element(Cac + "AccountingCustomerParty").Descendants(Cac + "PartyTaxScheme"));
            var totals = invoice.Element(Cac + "LegalMonetaryTotal");
            // Read in document order as LineExtension, TaxExclusive, TaxInclusive, AllowanceTotal
            // and Payable amounts. 2150 is 2000 plus the 150 tax, and all five elements must be
            // present for the values to line up.
            Assert.Equal(new[] { 2000m, 2000m, 2150m, 0m, 2150m }, totals.Elements().Select(e => (decimal)e));
            Assert.Equal(4, invoice.Elements(Cac + "InvoiceLine").Count());
        }

        [Fact]
        public void UblXmlGivesEachExemptOrZeroRatedLineItsOwnReasonAndOutOfScopeLinesTheirOwnSubtotal()
        {
            BehindLicenceCheck();
            Assert.Equal(0, ClickInMainWindow("UBL XML", "1003"));
            var invoice = XDocument.Load(Path.Combine(SaveFolder, "1003.xml")).Root;
            // Joins ID, exemption code and reason, and an absent element gives an empty part, so
            // the O category without a code reads with two spaces.
            Func<XElement, string> category = c => string.Join(" ", (string)c.Element(Cbc + "ID"),
                (string)c.Element(Cbc + "TaxExemptionReasonCode"), (string)c.Element(Cbc + "TaxExemptionReason"));
            string loan = "E VATEX-SA-29 Financial services mentioned in Article 29 of the VAT Regulations",
                insurance = "E VATEX-SA-29-7 Life insurance services mentioned in Article 29 of the VAT Regulations",
                services = "Z VATEX-SA-33 Export of services", freight = "Z VATEX-SA-34-1 The international transport of goods";
            // Categories follow line order: one out-of-scope line, then two exempt lines and two
            // zero-rated lines, each of the four with its own code and reason.
            Assert.Equal(new[] { "O  Not subject to VAT", loan, insurance, services, freight },
                invoice.Elements(Cac + "InvoiceLine").Select(l => category(l.Element(Cac + "Item").Element(Cac + "ClassifiedTaxCategory"))));
            // One subtotal per category is expected, in the order Z, E, O, each with the reason of
            // the later of its lines. 900 + 500 + 100 gives the 1500 payable, with no tax on any
            // line.
            Assert.Equal(new[] { "900 " + freight, "500 " + insurance, "100 O  Not subject to VAT" }, invoice.Elements(Cac + "TaxTotal").First()
                .Elements(Cac + "TaxSubtotal").Select(s => (decimal)s.Element(Cbc + "TaxableAmount") + " " + category(s.Element(Cac + "TaxCategory"))));
            Assert.Equal(1500m, (decimal)invoice.Element(Cac + "LegalMonetaryTotal").Element(Cbc + "PayableAmount"));
        }

        [Fact]
        public void UnknownNumberShowsQuickBooksMessageAndWritesNothing()
        {
            BehindLicenceCheck();
            // Each failed job must raise exactly one modal message: for 9999 as an invoice, for
            // 1001 as a sales return, and for an empty number in UBL.
            Assert.Equal(1, ClickInMainWindow("Invoice PDF", "9999"));
            Assert.Equal(1, ClickInMainWindow("Sales return PDF", "1001"));
            Assert.Equal(1, ClickInMainWindow("UBL XML", ""));
            // After the three attempts no file of any kind may be in the save folder.
            Assert.Empty(Directory.GetFiles(SaveFolder));
        }

        /// <summary>
        /// Runs once with a name whose UTF-8 has more bytes than characters (8 for 4) and once with
        /// an ASCII name, so the length byte must count bytes.
        /// </summary>
        [Theory]
        [InlineData("شركة", new byte[] { 0xD8, 0xB4, 0xD8, 0xB1, 0xD9, 0x83, 0xD8, 0xA9 })]
        [InlineData("Acme", new byte[] { 0x41, 0x63, 0x6D, 0x65 })]
        public void TlvPayloadIsTagLengthAndUtf8ValueInOrder(string seller, byte[] sellerBytes)
        {
            // The clock time 10:15:30 comes back unchanged with a Z suffix, and 1150 and 150.5
            // become 1150.00 and 150.50.
            byte[] payload = Convert.FromBase64String(new TLVCls(seller, "310122393500003", new DateTime(2026, 11, 2, 10, 15, 30), 1150, 150.5).ToBase64());
            // For each of tags 1 to 5, one tag byte, one length byte and the value bytes, with
            // lengths 15, 20, 7 and 6 for the four ASCII values.
            byte[] expected = new byte[] { 1, (byte)sellerBytes.Length }.Concat(sellerBytes)
                .Concat(new byte[] { 2, 15 }).Concat(Encoding.ASCII.GetBytes("310122393500003"))
                .Concat(new byte[] { 3, 20 }).Concat(Encoding.ASCII.GetBytes("2026-11-02T10:15:30Z"))
                .Concat(new byte[] { 4, 7 }).Concat(Encoding.ASCII.GetBytes("1150.00"))
                .Concat(new byte[] { 5, 6 }).Concat(Encoding.ASCII.GetBytes("150.50")).ToArray();
            Assert.Equal(expected, payload);
        }

        /// <summary>
        /// Takes count words starting at the first word equal to first; with no such word the row
        /// is empty and the comparison fails.
        /// </summary>
        private static string[] Row(string[] words, string first, int count) =>
            words.SkipWhile(w => w != first).Take(count).ToArray();

        /// <summary>Arabic words as written: the PDF keeps them in visual order and presentation forms.</summary>
        private static string[] Arabic(string[] words) =>
            words.Select(w => w.Any(c => c > 0x0600) ? new string(w.Reverse().ToArray()).Normalize(NormalizationForm.FormKC) : w).ToArray();

        /// <summary>
        /// Flattens the control tree depth first, each control ahead of its children, so boxes
        /// nested in a dialog's panels can be found.
        /// </summary>
        private static Control[] Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c))).ToArray();
    }
}
