/*
 * Fixes the eAttendance assembly and EAttendanceToken session names and forwards one-argument
 * token reads and writes to ModuleUtil, which builds the reflected class name from them.
 */
namespace Lorrerex.WebUtil
{
    public class eAttendanceUtil : ModuleUtil
    {
        private static readonly string SessionName = "EAttendanceToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eAttendance";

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
