/*
 * Looks up one invoice or credit memo in QuickBooks by the number typed and hands the response to
 * the PDF or UBL writer for the clicked button; a non-zero status is shown as a message and stops
 * that action. Each lookup gets the shared SessionManager, sends a single query with line items,
 * then ends the session and closes the connection, so no session stays open between clicks. The
 * other three buttons store a chosen folder or image path as a one-line text file in the QR Add
 * folder, replacing the previous choice.
 */
using QBFC16Lib;
using QRAdd.Session_Framework;
using System;
using System.IO;
using System.Windows.Forms;

namespace QRAdd
{
    /// <summary>
    /// Asks QuickBooks for the invoice or credit memo number typed and hands the answer on to the
    /// PDF and UBL writers; keeps the save folder, logo and footer settings.
    /// </summary>
    partial class MainForm : Form
    {
        /// <summary>
        /// The same folder Program.Main creates at start-up; the mixed "/" separator is accepted by
        /// Windows paths.
        /// </summary>
        private static string settingsFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add";

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Asks QuickBooks for the one invoice, or credit memo, with that number and its lines, then
        /// ends the session and closes the connection.
        /// </summary>
        public static IMsgSetResponse query(string refNumber, bool creditMemo)
        {
            // getInstance connects and begins a session when no instance is held, which is the
            // case after every earlier query, because closeConnection clears it.
            SessionManager sessionManager = SessionManager.getInstance();
            IMsgSetRequest requestMsgSet = sessionManager.getMsgSetRequest();
            // Only one query is appended below, so this setting only affects whether its own error
            // comes back as a status rather than stopping the set.
            requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
            if (creditMemo)
            {
                ICreditMemoQuery memoQuery = requestMsgSet.AppendCreditMemoQueryRq();
                memoQuery.ORTxnQuery.RefNumberList.Add(refNumber);
                memoQuery.IncludeLineItems.SetValue(true);
            }
            else
            {
                IInvoiceQuery invoiceQuery = requestMsgSet.AppendInvoiceQueryRq();
                invoiceQuery.ORInvoiceQuery.RefNumberList.Add(refNumber);
                invoiceQuery.IncludeLineItems.SetValue(true);
            }
            IMsgSetResponse response = sessionManager.doRequest(true, ref requestMsgSet);
            // The session is ended before the connection closes; closeConnection also drops the
            // shared instance, so the next query starts a fresh connection and session instead of
            // reusing the ended one.
            sessionManager.endSession();
            sessionManager.closeConnection();
            return response;
        }

        /// <summary>
        /// QuickBooks' answer for the number typed, or null once its status message is shown when
        /// it found nothing.
        /// </summary>
        private IMsgSetResponse answer(bool creditMemo)
        {
            IMsgSetResponse response = query(numberBox.Text, creditMemo);
            // query appends exactly one request, so its answer is the first and only entry of the
            // list.
            IResponse first = response.ResponseList.GetAt(0);
            // Status 0 means the number matched; any other code, such as 1 for no match, is
            // treated as failure and its message shown.
            if (first.StatusCode == 0)
                return response;
            MessageBox.Show(first.StatusMessage);
            return null;
        }

        /// <summary>
        /// An empty name box becomes null, while the value box is passed on as typed, even when
        /// empty.
        /// </summary>
        private string customFieldName => fieldNameBox.Text == "" ? null : fieldNameBox.Text;

        private void invoicePdfButton_Click(object sender, EventArgs e)
        {
            // false asks for an invoice; the sales return PDF below asks with true for a credit
            // memo.
            IMsgSetResponse response = answer(false);
            if (response != null)
                new PdfHandle().PDF(response, customFieldName, fieldValueBox.Text);
        }

        private void returnPdfButton_Click(object sender, EventArgs e)
        {
            IMsgSetResponse response = answer(true);
            if (response != null)
                new PdfHandle().PDF_memo(response, customFieldName, fieldValueBox.Text);
        }

        private void ublButton_Click(object sender, EventArgs e)
        {
            // The UBL output is built from an invoice query only; credit memos have no UBL button.
            IMsgSetResponse response = answer(false);
            if (response != null)
                new UBLgen().StandardInvoiceUBL(response);
        }

        private void saveFolderButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    writeSetting("save_folder.txt", dialog.SelectedPath);
            }
        }

        private void logoButton_Click(object sender, EventArgs e)
        {
            pickImage("img_file.txt");
        }

        private void footerButton_Click(object sender, EventArgs e)
        {
            pickImage("footer_file.txt");
        }

        private void pickImage(string settingFile)
        {
            using (var dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    writeSetting(settingFile, Path.GetFullPath(dialog.FileName));
            }
        }

        private static void writeSetting(string settingFile, string line)
        {
            // CreateDirectory does nothing when the folder already exists, so this is safe to
            // repeat before every write.
            Directory.CreateDirectory(settingsFolder);
            // Each setting is its own file holding one line; writing replaces the whole file, so
            // only the latest choice is kept.
            File.WriteAllText(settingsFolder + "/" + settingFile, line + Environment.NewLine);
        }
    }
}
