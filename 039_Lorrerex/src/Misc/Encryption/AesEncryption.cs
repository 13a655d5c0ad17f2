using Lorrerex.Misc.Utils;

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    /// AES text encryption: the cipher of EncryptUtil (key from the "EncryptKey" setting).
    /// </summary>
    public class AesEncryption
    {
        public string EncryptString(string plain) => EncryptUtil.AesEncrypt(plain);

        public string DecryptString(string cipher) => EncryptUtil.AesDecrypt(cipher);
    }
}
