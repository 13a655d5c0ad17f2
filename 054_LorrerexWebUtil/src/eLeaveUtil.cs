/*
 * Binds the one-argument token methods to the eLeave module's session object through ModuleUtil.
 * This assembly name also passes ProcessTopMenu's substring check.
 */
namespace Lorrerex.WebUtil
{ 
    public class eLeaveUtil : ModuleUtil
    {
        private static readonly string SessionName = "ELeaveToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eLeave";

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
