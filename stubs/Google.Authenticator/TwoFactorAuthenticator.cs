// Stand-in for Google.Authenticator (not served by any registry): makes and checks the time-based
// one-time codes of RFC 6238 (30-second steps, 6 digits, HMAC-SHA1) with Otp.NET, and draws the set-up
// QR code with QRCoder. Only the members the callers use.
using System;
using System.Linq;
using OtpNet;
using QRCoder;

namespace Google.Authenticator
{
    public static class Base32Encoding
    {
        public static byte[] ToBytes(string input) { return OtpNet.Base32Encoding.ToBytes(input); }
    }

    public class SetupCode
    {
        /// <summary>The secret in Base32, to type into an authenticator app.</summary>
        public string ManualEntryKey { get; set; }

        /// <summary>A data: URL of a PNG QR code holding the otpauth:// address, or null.</summary>
        public string QrCodeSetupImageUrl { get; set; }
    }

    public class TwoFactorAuthenticator
    {
        private const int Step = 30;

        public SetupCode GenerateSetupCode(string accountTitle, string issuer, byte[] secret, int qrPixelsPerModule, bool generateQrCode)
        {
            var key = OtpNet.Base32Encoding.ToString(secret).TrimEnd('=');
            var address = "otpauth://totp/" + Uri.EscapeDataString(issuer) + ":" + Uri.EscapeDataString(accountTitle)
                + "?secret=" + key + "&issuer=" + Uri.EscapeDataString(issuer);
            string image = null;
            if (generateQrCode)
                using (var data = new QRCodeGenerator().CreateQrCode(address, QRCodeGenerator.ECCLevel.Q))
                    image = "data:image/png;base64," + Convert.ToBase64String(new PngByteQRCode(data).GetGraphic(qrPixelsPerModule));
            return new SetupCode { ManualEntryKey = key, QrCodeSetupImageUrl = image };
        }

        /// <summary>The codes from now minus tolerance to now plus tolerance, one per step.</summary>
        public string[] GetCurrentPINs(string secret, TimeSpan tolerance, bool secretIsBase32)
        {
            var totp = new Totp(secretIsBase32 ? OtpNet.Base32Encoding.ToBytes(secret) : System.Text.Encoding.UTF8.GetBytes(secret), Step);
            var steps = (int)(tolerance.TotalSeconds / Step);
            var now = DateTime.UtcNow;
            return Enumerable.Range(-steps, 2 * steps + 1).Select(i => totp.ComputeTotp(now.AddSeconds(i * Step))).ToArray();
        }

        public bool ValidateTwoFactorPIN(string secret, string pin, TimeSpan tolerance, bool secretIsBase32)
        {
            return GetCurrentPINs(secret, tolerance, secretIsBase32).Contains(pin);
        }
    }
}
