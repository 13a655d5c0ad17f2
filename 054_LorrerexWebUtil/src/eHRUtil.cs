/*
 * Forwards token calls with the eHR assembly and EHRToken session. Because the session name is not
 * EEmployeeToken, ModuleUtil's eHR remap never applies, and the class stays
 * Lorrerex.eSolution.eHR.EHRToken.
 */
namespace Lorrerex.WebUtil
{
    public class eHRUtil : ModuleUtil
    {
        private static readonly string SessionName = "EHRToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eHR";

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
