/*
 * Forwards token reads and writes to ModuleUtil with fixed ETimeSheetToken and ETimeSheet names.
 * ProcessTopMenu's substring checks are case-sensitive, so the capitalised assembly name matches
 * none of them and that call returns the default menu.
 */
namespace Lorrerex.WebUtil
{
    public class eTimeSheetUtil : ModuleUtil
    {
        private static readonly string SessionName = "ETimeSheetToken";
        /// <summary>
        /// The assembly name uses "ETimeSheet", so the reflected class resolves as
        /// Lorrerex.eSolution.ETimeSheet.ETimeSheetToken.
        /// </summary>
        private static readonly string AssemblyName = "Lorrerex.eSolution.ETimeSheet";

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
