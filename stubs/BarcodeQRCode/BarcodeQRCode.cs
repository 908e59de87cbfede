// Replacement of iTextSharp's BarcodeQRCode, the one class of the iTextSharp API that
// iTextSharp.LGPLv2.Core does not serve. The QR matrix comes from QRCoder.
using System;
using System.Collections.Generic;
using QRCoder;

namespace iTextSharp.text.pdf
{
    public class BarcodeQRCode
    {
        private readonly List<System.Collections.BitArray> modules;
        private readonly int scale;

        /// <summary>
        /// A QR code of content with error correction level L and a four-module quiet zone, each
        /// module as large as fits the width and height asked for, and one pixel at the least.
        /// </summary>
        public BarcodeQRCode(string content, int width, int height, IDictionary<object, object> hints)
        {
            using (var generator = new QRCodeGenerator())
                modules = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.L).ModuleMatrix;
            scale = Math.Max(1, Math.Min(width, height) / modules.Count);
        }

        /// <summary>A one-bit grey image of the code: dark modules black, the rest white.</summary>
        public Image GetImage()
        {
            int size = modules.Count * scale, rowBytes = (size + 7) / 8;
            var data = new byte[rowBytes * size];
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                    if (!modules[y / scale][x / scale])
                        data[y * rowBytes + x / 8] |= (byte)(0x80 >> (x % 8));
            return Image.GetInstance(size, size, 1, 1, data);
        }
    }
}
