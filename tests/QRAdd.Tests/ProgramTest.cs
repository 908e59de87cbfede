/*
 * Base for the program tests that gives each test a fresh temporary home holding settings, an
 * output folder and two image files, sets environment variables to it and to the stub folders, and
 * deletes the home afterwards. Tests drive windows through OnUiThread, which runs their steps on a
 * separate STA thread and answers or closes each modal window while they wait. Words and QrPayload
 * then read the PDFs back. Because environment variables and culture are shared by the process,
 * the assembly attribute below runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QRAdd;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using ZXing;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QRAdd.Tests
{
    /// <summary>
    /// Each test gets its own settings folder (XDG_DATA_HOME) and save folder, the sample
    /// QuickBooks company and the stand-in fonts folder.
    /// </summary>
    public abstract class ProgramTest : IDisposable
    {
        /// <summary>
        /// A new Guid per instance, and xUnit makes one instance per test, so no two tests share a
        /// home.
        /// </summary>
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "qradd-" + Guid.NewGuid().ToString("N"));
        protected string Settings => Path.Combine(Home, "QR Add");
        protected string SaveFolder => Path.Combine(Home, "out");
        protected string Logo => Path.Combine(Home, "logo.png");
        protected string Footer => Path.Combine(Home, "footer.png");
        /// <summary>
        /// The seller name and VAT number that BehindLicenceCheck stores and that the QR code must
        /// carry as tags 1 and 2.
        /// </summary>
        protected const string SellerName = "شركة النخبة للحلول التقنية", SellerVat = "310122393500003";

        protected ProgramTest()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries to the first folder holding a stubs folder; with
            // none, GetDirectoryName reaches null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            Directory.CreateDirectory(SaveFolder);
            // The same image bytes are written to both paths so the settings can name files that
            // exist.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAECAIAAAA8r+mnAAAAEUlEQVR42mOQj1+BFTFQTwIAHS0kwYcSY4cAAAAASUVORK5CYII=");
            File.WriteAllBytes(Logo, png);
            File.WriteAllBytes(Footer, png);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
            Environment.SetEnvironmentVariable("windir", Path.Combine(root, "stubs", "windir"));
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", Path.Combine(root, "stubs", "QBFC16Lib", "company.xml"));
            // Invariant culture gives the group comma and decimal point the word asserts expect,
            // as in 1,150.00.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Deletes the whole home recursively, settings and output included.
        /// </summary>
        public void Dispose() => Directory.Delete(Home, true);

        /// <summary>Writes the settings that the licence check and the main window would have written.</summary>
        protected void BehindLicenceCheck()
        {
            Directory.CreateDirectory(Settings);
            // Two lines, name then VAT number; the other files hold one path each, ended by a
            // newline.
            File.WriteAllLines(Path.Combine(Settings, "company_name_text"), new[] { SellerName, SellerVat });
            File.WriteAllText(Path.Combine(Settings, "save_folder.txt"), SaveFolder + "\n");
            File.WriteAllText(Path.Combine(Settings, "img_file.txt"), Logo + "\n");
            File.WriteAllText(Path.Combine(Settings, "footer_file.txt"), Footer + "\n");
        }

        /// <summary>
        /// Runs the action on a UI thread of its own. Each modal window that opens meanwhile is
        /// handed to answer, or closed, and counted.
        /// </summary>
        protected static int OnUiThread(Action action, Action<Form> answer = null)
        {
            // Set on the UI thread and read only after Join returns, which makes its final values
            // visible here.
            Exception error = null;
            int dialogs = 0;
            var thread = new Thread(() =>
            {
                // CurrentCulture belongs to each thread, so the constructor's setting does not
                // reach this one.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                var seen = new HashSet<Form>();
                // A Windows Forms timer ticks only through this thread's message loop, so it fires
                // while the action waits inside a modal window's loop.
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // seen.Add is true only the first time a form appears, so each modal
                        // window is counted and answered once even if it stays open across ticks.
                        // ToList copies OpenForms before answering closes forms and changes it.
                        foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
                        {
                            dialogs++;
                            (answer ?? (f => f.Close()))(dialog);
                        }
                    };
                    timer.Start();
                    try { action(); }
                    catch (Exception e) { error = e; }
                    // Closes every form still open, main window included, so the thread can end;
                    // the copy again keeps the collection from changing under the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.Close();
                }
            }) { IsBackground = true };
            // Windows Forms dialogs need a single-threaded apartment, and IsBackground keeps a
            // hung thread from holding the process open after the timeout.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A window still open after a minute was ended neither by answer nor by the default
            // close.
            if (!thread.Join(TimeSpan.FromMinutes(1)))
                throw new TimeoutException("A window is still waiting for an answer.");
            // The UI thread's exception is rethrown here with the original as inner exception, so
            // the test fails on its own thread.
            if (error != null)
                throw new Exception("On the UI thread: " + error.Message, error);
            // Callers expect 0 for a clean job and 1 for a single message.
            return dialogs;
        }

        /// <summary>
        /// Single fails unless exactly one direct child button has that text; buttons inside
        /// containers are not searched.
        /// </summary>
        protected static void Click(Control form, string button) =>
            form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();

        /// <summary>Opens the main window, fills its boxes in order and clicks the button.</summary>
        protected static int ClickInMainWindow(string button, params string[] boxes) => OnUiThread(() =>
        {
            var form = new MainForm();
            form.Show();
            // Pairs text boxes in the form's Controls order with the texts. Zip stops at the
            // shorter list, so extra boxes stay as they are and extra texts are dropped.
            foreach (var (box, text) in form.Controls.OfType<TextBox>().Zip(boxes, (box, text) => (box, text)))
                box.Text = text;
            Click(form, button);
        });

        protected static string[] Words(string pdf)
        {
            using (var document = PdfDocument.Open(pdf))
                return document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text).ToArray();
        }

        /// <summary>The TLV fields of the QR code on the PDF's first page, by tag.</summary>
        protected static Dictionary<int, string> QrPayload(string pdf)
        {
            using (var document = PdfDocument.Open(pdf))
            {
                // The QR code must be the only 1-bit image on page 1.
                IPdfImage image = document.GetPage(1).GetImages().Single(i => i.BitsPerComponent == 1);
                Assert(image.TryGetBytesAsMemory(out Memory<byte> memory));
                byte[] bits = memory.ToArray();
                // Rows of a 1-bit image are padded to whole bytes, so a width of 29 gives rowBytes
                // 4. Each sample becomes a 4 by 4 block of the gray image.
                int width = image.WidthInSamples, height = image.HeightInSamples, rowBytes = (width + 7) / 8, scale = 4;
                var gray = new byte[width * height * scale * scale];
                for (int y = 0; y < height * scale; y++)
                    for (int x = 0; x < width * scale; x++)
                        gray[y * width * scale + x] = (bits[y / scale * rowBytes + x / scale / 8] & (0x80 >> (x / scale % 8))) != 0 ? (byte)255 : (byte)0;
                // PureBarcode tells ZXing the image holds only the code, and only QR is tried.
                var reader = new BarcodeReaderGeneric { Options = { PureBarcode = true, PossibleFormats = new[] { BarcodeFormat.QR_CODE } } };
                Result result = reader.Decode(new RGBLuminanceSource(gray, width * scale, height * scale, RGBLuminanceSource.BitmapFormat.Gray8));
                Assert(result != null);
                // The QR text is base64 of the TLV bytes.
                return Tlv(Convert.FromBase64String(result.Text));
            }
        }

        protected static Dictionary<int, string> Tlv(byte[] payload)
        {
            var fields = new Dictionary<int, string>();
            // Each field is a tag byte, a length byte and that many UTF-8 bytes, so i moves on by
            // 2 plus the length: a first field of length 3 puts the next at 5. A repeated tag
            // keeps its last value, and a cut-off payload throws.
            for (int i = 0; i < payload.Length; i += 2 + payload[i + 1])
                fields[payload[i]] = Encoding.UTF8.GetString(payload, i + 2, payload[i + 1]);
            return fields;
        }

        /// <summary>
        /// Named Assert, so inside this class the xUnit class has to be written as Xunit.Assert.
        /// </summary>
        private static void Assert(bool condition) => Xunit.Assert.True(condition);
    }
}
