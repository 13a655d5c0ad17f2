/*
 * Wraps ModuleUtil token access for eTimeClock with fixed names. This assembly is also on
 * ProcessTopMenu's list, so its eSolutionProcess menu method is invoked there.
 */
namespace Lorrerex.WebUtil
{
    public class eTimeClockUtil : ModuleUtil
    {
        private static readonly string SessionName = "ETimeClockToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eTimeClock";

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
