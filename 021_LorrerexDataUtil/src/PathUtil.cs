using System.Configuration;
using System.Web;

namespace Lorrerex.DataUtil
{
    /// <summary>The application's names and paths, as web.config sets them.</summary>
    public class PathUtil
    {
        private static string Setting(string key)
        {
            return (ConfigurationManager.AppSettings[key] ?? "").Trim();
        }

        /// <summary>The virtual directory the links are built under: the SolutionName setting, else the application's own.</summary>
        public static string GetSolutionName()
        {
            string name = Setting("SolutionName");
            if (name.Length == 0 && HttpRuntime.AppDomainAppVirtualPath != null)
                name = HttpRuntime.AppDomainAppVirtualPath.Trim('/');
            return name;
        }

        public static string GetClientName()
        {
            return Setting("ClientName");
        }

        /// <summary>True where the setting is switched on ("1", "Y" or "true").</summary>
        public static bool IsConfigured(string key)
        {
            string v = Setting(key).ToUpper();
            return v == "1" || v == "Y" || v == "TRUE";
        }

        public static string GetClaimPath()
        {
            string path = Setting("ClaimPath");
            return path.Length > 0 ? path : "/" + GetSolutionName() + "/eClaim";
        }

        public static string GetPayrollPath()
        {
            string path = Setting("PayrollPath");
            return path.Length > 0 ? path : "/" + GetSolutionName() + "/ePayroll";
        }
    }
}
