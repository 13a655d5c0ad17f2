/*
 * Supplies EUniformToken and the eUniform assembly to ModuleUtil's token helpers. The inherited
 * Process methods still need the assembly name passed explicitly, since this field is private.
 */
namespace Lorrerex.WebUtil
{
    public class eUniformUtil : ModuleUtil
    {
        private static readonly string SessionName = "EUniformToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eUniform";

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
