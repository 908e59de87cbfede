using System;
using System.Drawing;
using System.Windows.Forms;

namespace QRAdd
{
    partial class MainForm
    {
        private Label numberLabel;
        private TextBox numberBox;
        private Label fieldNameLabel;
        private TextBox fieldNameBox;
        private Label fieldValueLabel;
        private TextBox fieldValueBox;
        private Button invoicePdfButton;
        private Button returnPdfButton;
        private Button ublButton;
        private Button saveFolderButton;
        private Button logoButton;
        private Button footerButton;

        private void InitializeComponent()
        {
            numberLabel = new Label { Location = new Point(12, 15), Size = new Size(180, 20), Text = "Invoice / credit memo No." };
            numberBox = new TextBox { Location = new Point(200, 12), Size = new Size(200, 20) };
            fieldNameLabel = new Label { Location = new Point(12, 45), Size = new Size(180, 20), Text = "Custom field name" };
            fieldNameBox = new TextBox { Location = new Point(200, 42), Size = new Size(200, 20) };
            fieldValueLabel = new Label { Location = new Point(12, 75), Size = new Size(180, 20), Text = "Custom field value" };
            fieldValueBox = new TextBox { Location = new Point(200, 72), Size = new Size(200, 20) };
            invoicePdfButton = new Button { Location = new Point(12, 110), Size = new Size(124, 28), Text = "Invoice PDF" };
            returnPdfButton = new Button { Location = new Point(144, 110), Size = new Size(124, 28), Text = "Sales return PDF" };
            ublButton = new Button { Location = new Point(276, 110), Size = new Size(124, 28), Text = "UBL XML" };
            saveFolderButton = new Button { Location = new Point(12, 150), Size = new Size(124, 28), Text = "Save folder" };
            logoButton = new Button { Location = new Point(144, 150), Size = new Size(124, 28), Text = "Logo image" };
            footerButton = new Button { Location = new Point(276, 150), Size = new Size(124, 28), Text = "Footer image" };
            invoicePdfButton.Click += new EventHandler(invoicePdfButton_Click);
            returnPdfButton.Click += new EventHandler(returnPdfButton_Click);
            ublButton.Click += new EventHandler(ublButton_Click);
            saveFolderButton.Click += new EventHandler(saveFolderButton_Click);
            logoButton.Click += new EventHandler(logoButton_Click);
            footerButton.Click += new EventHandler(footerButton_Click);

            SuspendLayout();
            ClientSize = new Size(412, 192);
            Controls.AddRange(new Control[] { numberLabel, numberBox, fieldNameLabel, fieldNameBox, fieldValueLabel, fieldValueBox,
                invoicePdfButton, returnPdfButton, ublButton, saveFolderButton, logoButton, footerButton });
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "QR Add";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
