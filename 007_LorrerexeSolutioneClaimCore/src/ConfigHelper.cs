using System;
using System.Configuration;
using System.Linq;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// eClaim settings of web.config.
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// Whether reject mails sent through sSmtpServer carry the link: the setting "EnabledEmailLinkForReject"
        /// is "true" or lists that server (comma-separated).
        /// </summary>
        public static bool GetEnabledEmailLinkForReject(string sSmtpServer)
        {
            string[] values = (ConfigurationManager.AppSettings["EnabledEmailLinkForReject"] ?? "").Split(',').Select(v => v.Trim()).ToArray();
            return values.Any(v => v.Equals("true", StringComparison.OrdinalIgnoreCase) || (v.Length > 0 && v.Equals((sSmtpServer ?? "").Trim(), StringComparison.OrdinalIgnoreCase)));
        }
    }
}
