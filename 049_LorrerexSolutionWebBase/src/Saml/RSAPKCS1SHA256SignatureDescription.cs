/*
 * Describes RSA PKCS#1 v1.5 signatures with SHA-256 to the crypto configuration, so XML signature
 * checking can resolve the RSA-SHA256 signature method identifier. Init registers the type under
 * that identifier, and the constructor names the key, digest, formatter and deformatter types.
 */
namespace Saml
{
    using System.Security.Cryptography;
    using System;

    public sealed class RSAPKCS1SHA256SignatureDescription : SignatureDescription
    {
        private static bool _initialized;

        public RSAPKCS1SHA256SignatureDescription()
        {
            this.KeyAlgorithm = typeof(RSACryptoServiceProvider).FullName;
            this.DigestAlgorithm = typeof(SHA256Managed).FullName;
            this.FormatterAlgorithm = typeof(RSAPKCS1SignatureFormatter).FullName;
            this.DeformatterAlgorithm = typeof(RSAPKCS1SignatureDeformatter).FullName;
        }

        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            // A null key throws before any deformatter is built; the hash is fixed to SHA-256, so
            // verification does not depend on the key's defaults.
            if (key == null) throw new ArgumentNullException("key");
            RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(key);
            deformatter.SetHashAlgorithm("SHA256");
            return deformatter;
        }

        public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key)
        {
            if (key == null) throw new ArgumentNullException("key");
            RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(key);
            formatter.SetHashAlgorithm("SHA256");
            return formatter;
        }

        public static void Init()
        {
            // After the first call the flag skips registration, so repeated calls add no duplicate
            // mapping.
            if (!_initialized) CryptoConfig.AddAlgorithm(typeof(RSAPKCS1SHA256SignatureDescription), new string[] { "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256" });
            _initialized = true;
        }
    }

}
