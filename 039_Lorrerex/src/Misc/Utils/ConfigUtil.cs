/*
 * Reads one appSettings value by key, trimmed, and gives an empty string when the key is missing.
 */
using System.Configuration;

namespace Lorrerex.Misc.Utils
{
    public class ConfigUtil
    {
        public static string Key(string key)
        {
            return (ConfigurationManager.AppSettings[key] != null) ? ConfigurationManager.AppSettings[key].Trim() : string.Empty;
        }
    }
}
