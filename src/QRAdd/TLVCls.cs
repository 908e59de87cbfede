using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace QRAdd
{
    /// <summary>
    /// The ZATCA QR payload: tags 1 seller name, 2 VAT number, 3 time stamp, 4 total with VAT and
    /// 5 VAT total, each as a tag byte, a length byte and the UTF-8 value.
    /// </summary>
    class TLVCls
    {
        private readonly string[] values;

        public TLVCls(string sellerName, string vatNumber, DateTime timestamp, double totalWithVat, double vat)
        {
            values = new[]
            {
                sellerName,
                vatNumber,
                timestamp.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                totalWithVat.ToString("0.00", CultureInfo.InvariantCulture),
                vat.ToString("0.00", CultureInfo.InvariantCulture)
            };
        }

        public string ToBase64()
        {
            var bytes = values.SelectMany((value, i) =>
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(value);
                return new[] { (byte)(i + 1), (byte)utf8.Length }.Concat(utf8);
            });
            return Convert.ToBase64String(bytes.ToArray());
        }
    }
}
