/*
 * Looks up a VAT number in a MySQL table and, on a match, saves that row's company name and VAT
 * number to a local file, returning whether a match was found.
 */
using System;
using System.IO;
using MySql.Data.MySqlClient;

namespace QRAdd
{
    partial class Authenticator
    {
        bool check_vat(string vat)
        {
            MySqlConnection connection = new MySqlConnection("SERVER=auth.example;DATABASE=auth;UID=<DB_USER>;PASSWORD=<DB_PASSWORD>");
            string query = "SELECT * FROM vat WHERE VatNum = @vat";
            try
            {
                connection.Open();
                MySqlCommand command = new MySqlCommand(query, connection);
                // The input is trimmed so surrounding spaces don't prevent a match; a null vat
                // throws here and ends in the catch below, returning false.
                command.Parameters.AddWithValue("@vat", vat.Trim());
                MySqlDataReader dataReader = command.ExecuteReader();
                if (dataReader.Read())
                {
                    // Only the first matching row is used; the file is overwritten with two lines,
                    // company name then VAT number.
                    using (StreamWriter writer = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/QR Add/company_name_text"))
                    {
                        writer.WriteLine(dataReader.GetString("CompanyName"));
                        writer.WriteLine(dataReader.GetString("VatNum"));
                        writer.Close();
                    }
                    connection.Close();
                    return true;

                }
                else
                {
                    connection.Close();
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any failure while connecting, querying or writing the file shows this message
                // and returns false.
                System.Windows.Forms.MessageBox.Show("Can not open connection ! \n " + e.Message);
                return false;
            }
        }
    }
}
