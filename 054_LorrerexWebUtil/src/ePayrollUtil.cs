/*
 * Routes token reads and writes for ePayroll through ModuleUtil. This assembly name is not on
 * ProcessTopMenu's list, so that call returns the default menu for it.
 */
namespace Lorrerex.WebUtil
{
    public class ePayrollUtil : ModuleUtil
    {
        private static readonly string SessionName = "EPayrollToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.ePayroll";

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
