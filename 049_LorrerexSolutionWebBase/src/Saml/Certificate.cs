/*
 * Loads an X.509 certificate into the public cert field, either from raw bytes or from a string
 * converted to bytes.
 */
namespace Saml
{
    using System.Security.Cryptography.X509Certificates;

    public class Certificate
    {
        public X509Certificate2 cert;

        public void LoadCertificate(string certificate)
        {
            LoadCertificate(StringToByteArray(certificate));
        }

        public void LoadCertificate(byte[] certificate)
        {
            cert = new X509Certificate2();
            cert.Import(certificate);
        }

        /// <summary>
        /// Casts each character to one byte, so characters above 255 lose their high bits; the
        /// string must carry one byte per character.
        /// </summary>
        private byte[] StringToByteArray(string st)
        {
            byte[] bytes = new byte[st.Length];
            for (int i = 0; i < st.Length; i++)
            {
                bytes[i] = (byte)st[i];
            }
            return bytes;
        }
    }
}
