using System.Configuration;

namespace Lorrerex.DataUtil
{
    public static class VersionUtil
    {
        /// <summary>Whether eClaim is the new module (Lorrerex.eSolution.eClaim): the NewEClaim setting is "1".</summary>
        public static bool IsNewEClaim
        {
            get { return ConfigurationManager.AppSettings["NewEClaim"] == "1"; }
        }
    }
}
