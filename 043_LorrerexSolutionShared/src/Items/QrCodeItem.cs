/*
 * Builds a QR code image from Content and an HTML img tag that refers to it by content id.
 * GetQrCode renders and converts the image on every read, and GetQrCodeImageHtml calls it once
 * more only to check whether the result is empty.
 */
using System;
using Lorrerex.Misc.Utils;
using System.Drawing;

namespace Lorrerex.Solution.Shared.Items
{
    public class QrCodeItem
    {
        /// <summary>
        /// Sets the size to 100 by 100 and gives each instance a fresh Cid: a Guid's default text
        /// without its four hyphens, leaving 32 hex characters.
        /// </summary>
        public QrCodeItem()
        {
            this.ImageWidth = 100;
            this.ImageHeight = 100;
            this.Cid = Guid.NewGuid().ToString().Replace("-", "");
        }

        public string Content { get; set; }
        public int Scale { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public string Cid { get; set; }

        public string GetQrCode
        {
            get
            {
                // Null or empty Content returns an empty string without rendering anything.
                if (String.IsNullOrEmpty(this.Content)) { return ""; }
                int scale = this.Scale;
                // A Scale of 0 or below falls back to 10, so a new item whose Scale was never set
                // renders at scale 10.
                if (scale <= 0) { scale = 10; }
                Image image = ImageCodeGenerator.GenerateNewQrCode(this.Content, scale, null, 4);
                string binaryRead = ImageCodeGenerator.ConvertImageToBinaryString(image);
                return binaryRead;
            }
        }

        public string GetQrCodeImageHtml
        {
            get
            {
                string qrCode = this.GetQrCode;
                if (String.IsNullOrEmpty(qrCode)) { return ""; }
                // With default sizes this yields an img tag 100 high and 100 wide whose src is
                // cid: followed by Cid. The cid scheme points at a MIME part carrying the same
                // content id.
                return "<img height='" + this.ImageHeight + "' width='" + this.ImageWidth + "' src='cid:" + this.Cid + "' />";
            }
        }
    }
}
