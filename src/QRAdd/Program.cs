using System;
using System.IO;
using System.Windows.Forms;

namespace QRAdd
{
    static class Program
    {
        /// <summary>
        /// Opens the licence window; the main window opens only from there, once the company's VAT
        /// number is found registered.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add");
            Application.Run(new Authenticator());
        }
    }
}
