/*
 * Passes the eCasualLabor assembly and ECasualLaborToken session to ModuleUtil's token helpers.
 * Reads are converted with ToString, and writes pass the value through as an object.
 */
namespace Lorrerex.WebUtil
{
    public class eCasualLaborUtil : ModuleUtil
    {
        private static readonly string SessionName = "ECasualLaborToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eCasualLabor";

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
