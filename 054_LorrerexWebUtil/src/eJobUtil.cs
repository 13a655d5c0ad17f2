/*
 * Supplies the eJob assembly and EJobToken session names to ModuleUtil's token getter and setter.
 * Reads come back as strings, and are empty when the reflected lookup returns null.
 */
namespace Lorrerex.WebUtil
{
    public class eJobUtil : ModuleUtil
    {
        private static readonly string SessionName = "EJobToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eJob";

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
