/*
 * Gives token access through ModuleUtil with fixed names, so the reflected class becomes
 * Lorrerex.eSolution.ePaySlip.EPaySlipToken and null reads become empty strings.
 */
namespace Lorrerex.WebUtil
{
    public class ePaySlipUtil : ModuleUtil
    {
        private static readonly string SessionName = "EPaySlipToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.ePaySlip";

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
