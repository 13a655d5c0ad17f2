using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace Lorrerex.Misc.Utils
{
    public static class ImageCodeGenerator
    {
        /// <summary>
        /// A QR code of content, scale pixels a module, with logo in its middle when given and a
        /// quiet zone when quietZone is above zero.
        /// </summary>
        public static Image GenerateNewQrCode(string content, int scale, Bitmap logo, int quietZone)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q))
            using (var code = new QRCode(data))
                return code.GetGraphic(scale, Color.Black, Color.White, logo, 15, 6, quietZone > 0);
        }

        /// <summary>
        /// The image as PNG bytes in base64 text.
        /// </summary>
        public static string ConvertImageToBinaryString(Image image)
        {
            using (var ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
