using System.Configuration;

namespace Lorrerex.eSolution.Core
{
    public class ConfigUtil
    {
        /// <summary>The web.config appSettings value, trimmed; "" when the key is not there.</summary>
        public static string GetAppSettingValue(string sKey)
        {
            return (ConfigurationManager.AppSettings[sKey] ?? "").Trim();
        }
    }
}
