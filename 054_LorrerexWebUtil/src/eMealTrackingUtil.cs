/*
 * Passes the eMealTracking assembly and EMealTrackingToken session to ModuleUtil for token access.
 * Written values pass through as objects, and read values come back converted with ToString.
 */
namespace Lorrerex.WebUtil
{
    public class eMealTrackingUtil : ModuleUtil
    {
        private static readonly string SessionName = "EMealTrackingToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eMealTracking";

        public static string GetTokenValue(string sPropertyName)
        {
            return ModuleUtil.GetTokenValue(AssemblyName, SessionName, sPropertyName);
        }

        public static void SetTokenValue(string sPropertyName, object oPropetryValue)
        {
            ModuleUtil.SetTokenValue(AssemblyName, SessionName, sPropertyName, oPropetryValue);
        }
    }
}
