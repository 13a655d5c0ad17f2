using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Lorrerex.Misc.Utils
{
    public class ImageUtil
    {
        /// <summary>
        /// The image encoded in the given format, as base64 text.
        /// </summary>
        public string ImageToBase64(Image image, ImageFormat format)
        {
            using (var ms = new MemoryStream())
            {
                image.Save(ms, format);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
