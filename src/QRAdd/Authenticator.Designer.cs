using System;
using System.Windows.Forms;

namespace QRAdd
{
    partial class Authenticator : Form
    {
        private Label vatLabel;
        private TextBox vatBox;
        private Button checkButton;

        public Authenticator()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            vatLabel = new Label();
            vatBox = new TextBox();
            checkButton = new Button();
            SuspendLayout();

            vatLabel.Location = new System.Drawing.Point(12, 15);
            vatLabel.Size = new System.Drawing.Size(260, 20);
            vatLabel.Text = "Company VAT number / الرقم الضريبي للشركة";

            vatBox.Location = new System.Drawing.Point(12, 40);
            vatBox.Size = new System.Drawing.Size(260, 20);

            checkButton.Location = new System.Drawing.Point(172, 72);
            checkButton.Size = new System.Drawing.Size(100, 26);
            checkButton.Text = "Check";
            checkButton.Click += new EventHandler(checkButton_Click);

            AcceptButton = checkButton;
            ClientSize = new System.Drawing.Size(284, 110);
            Controls.Add(vatLabel);
            Controls.Add(vatBox);
            Controls.Add(checkButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "QR Add";
            ResumeLayout(false);
            PerformLayout();
        }

        private void checkButton_Click(object sender, EventArgs e)
        {
            if (check_vat(vatBox.Text))
            {
                var mainForm = new MainForm();
                mainForm.FormClosed += (s, args) => Close();
                mainForm.Show();
                Hide();
            }
            else
            {
                MessageBox.Show("This VAT number is not registered.");
            }
        }
    }
}
