using Lorrerex.Misc.Utils;

namespace Lorrerex.Misc.Encryption
{
    /// <summary>
    /// The sign-in pages' reading of the user id and password sent encrypted (setting CyptoEncrypt 1):
    /// the AES cipher of EncryptUtil.
    /// </summary>
    public static class AESDecrypt
    {
        public static string DecryptStringAES(string cipher) => EncryptUtil.AesDecrypt(cipher);
    }
}
