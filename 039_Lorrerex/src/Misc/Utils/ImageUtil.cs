/*
 * Image helpers: one turns an image into base64 text in a chosen format, the other draws a captcha
 * and returns its text together with the PNG picture.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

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
                // ToArray copies the bytes, so the stream can be disposed right after.
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// A captcha: five random letters and digits, and their picture as PNG.
        /// </summary>
        public Tuple<string, MemoryStream> GenerateCaptcha()
        {
            // The alphabet leaves out I, O, 0 and 1.
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var rnd = new Random();
            var text = new string(Enumerable.Range(0, 5).Select(i => chars[rnd.Next(chars.Length)]).ToArray());
            // This stream is not disposed here and the caller owns it. After Save its position is
            // at the end, so the caller must rewind it or read it with ToArray.
            var ms = new MemoryStream();
            using (var bmp = new Bitmap(120, 40))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold))
            {
                g.Clear(Color.White);
                // The six noise lines are drawn before the text, so the text lies on top of them.
                for (int i = 0; i < 6; i++) g.DrawLine(Pens.Silver, rnd.Next(120), rnd.Next(40), rnd.Next(120), rnd.Next(40));
                g.DrawString(text, font, Brushes.Black, 12, 6);
                bmp.Save(ms, ImageFormat.Png);
            }
            return Tuple.Create(text, ms);
        }
    }
}
