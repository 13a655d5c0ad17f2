/*
 * Exposes six static string properties, each passing a fixed literal to EncryptUtil.AesDecrypt on
 * first read and caching the result in its own static field, so later reads skip decryption.
 */
using Lorrerex.Misc.Utils;

namespace Lorrerex.Data.Helpers
{
    public static class Credential
    {
        /// <summary>
        /// Each backing field starts null and is written only by its own property's getter.
        /// </summary>
        private static string _u;

        private static string _p;

        private static string _su;

        private static string _sp;

        private static string _au;

        private static string _ap;

        // ReSharper disable once InconsistentNaming
        public static string U
        {
            get
            {
                // The cache test is an emptiness check, so a null or empty decrypted result is not
                // kept, and every later read calls AesDecrypt again until a non-empty value comes
                // back; the other five getters follow the same pattern.
                if (!string.IsNullOrEmpty(_u)) return _u;
                _u = EncryptUtil.AesDecrypt(@"1iagnrmVYIVdyFoYAuQljF9D6%2fUkCAsKjqPOoDRqSQk%3d");
                return _u;
            }
        }

        public static string P
        {
            get
            {
                if (!string.IsNullOrEmpty(_p)) return _p;
                _p = EncryptUtil.AesDecrypt("");
                return _p;
            }
        }

        public static string SU
        {
            get
            {
                if (!string.IsNullOrEmpty(_su)) return _su;
                _su = EncryptUtil.AesDecrypt("");
                return _su;
            }
        }

        public static string SP
        {
            get
            {
                if (!string.IsNullOrEmpty(_sp)) return _sp;
                _sp = EncryptUtil.AesDecrypt("pNwK60dXTgA%2frDIDq12PaEO8RlwxCstoyFxcnhNqrok%3d");
                return _sp;
            }
        }

        public static string AU
        {
            get
            {
                if (!string.IsNullOrEmpty(_au)) return _au;
                _au = EncryptUtil.AesDecrypt("");
                return _au;
            }
        }

        public static string AP
        {
            get
            {
                if (!string.IsNullOrEmpty(_ap)) return _ap;
                _ap = EncryptUtil.AesDecrypt(@"PdtKIqYgX%2fnHHQUPoFVcR9p3fWGZyfxc6Bug1R2Q8M4%3d");
                return _ap;
            }
        }
    }
}
