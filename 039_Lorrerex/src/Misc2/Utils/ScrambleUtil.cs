using System;
using System.Security.Cryptography;
using System.Text;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Misc2.Utils
{
    public static class ScrambleUtil
    {
        /// <summary>
        /// A new random one-time code of the given number of digits for a user's two-factor
        /// sign-in (also the secret behind an authenticator app's codes).
        /// </summary>
        public static string Get2FA(string userId, string company, int length)
        {
            var bytes = new byte[length];
            using (var rng = new RNGCryptoServiceProvider()) rng.GetBytes(bytes);
            var code = new StringBuilder();
            foreach (var b in bytes) code.Append((char)('0' + b % 10));
            return code.ToString();
        }

        /// <summary>
        /// A new random key that marks one sign-in link.
        /// </summary>
        public static string GetLoginKey()
        {
            return System.Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The key the version-3 API knows this server by (setting "ApiKey"), the caller's
        /// address, and the minutes a token lasts (setting "ApiKeyMinutes", 20 when unset).
        /// </summary>
        public static Tuple<string, string, int> GetApiKeys(string ip)
        {
            return Tuple.Create(ConfigUtil.Key("ApiKey"), ip, ConfigUtil.Key("ApiKeyMinutes").ToIntNull() ?? 20);
        }
    }
}
