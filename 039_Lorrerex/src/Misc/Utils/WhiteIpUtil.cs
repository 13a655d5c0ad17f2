using System;
using System.Linq;

namespace Lorrerex.Misc.Utils
{
    public static class WhiteIpUtil
    {
        /// <summary>
        /// Whether ip may reach the site: the WhiteIp setting (per "{company}-WhiteIp", else the
        /// shared one) lists addresses or prefixes such as "10.1.", separated by ',' or ';';
        /// no list lets every address in. The text tells why a refused address is refused.
        /// </summary>
        public static Tuple<bool, string> CheckWhiteIp(string ip, string company, string module, string application)
        {
            var list = ConfigUtil.Key((company ?? "") + "-WhiteIp");
            if (list.Length == 0) list = ConfigUtil.Key("WhiteIp");
            if (list.Length == 0) return Tuple.Create(true, string.Empty);
            var allowed = list.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim())
                .Any(a => ip == a || a.EndsWith(".") && (ip ?? "").StartsWith(a));
            return Tuple.Create(allowed, allowed ? string.Empty : $"Access from {ip} to {application} is not allowed.");
        }
    }
}
