/*
 * Wraps ModuleUtil token calls with the eEmployee assembly and EEmployeeToken session, so the
 * class Lorrerex.eSolution.eEmployee.EEmployeeToken is built directly and the eHR remap in
 * ModuleUtil is not involved. GetTokenValues yields null unless a real string[] is stored.
 */
namespace Lorrerex.WebUtil
{
    public class eEmployeeUtil : ModuleUtil
    {
        private static readonly string SessionName = "EEmployeeToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eEmployee";

        public static string GetTokenValue(string sPropertyName)
        {
            return ModuleUtil.GetTokenValue(AssemblyName, SessionName, sPropertyName);
        }

        /// <summary>
        /// Routes to ModuleUtil.GetTokenValues.
        /// </summary>
        public static string[] GetTokenValues(string sPropertyName)
        {
            return ModuleUtil.GetTokenValues(AssemblyName, SessionName, sPropertyName);
        }

        public static void SetTokenValue(string sPropertyName, object oPropetryValue)
        {
            ModuleUtil.SetTokenValue(AssemblyName, SessionName, sPropertyName, oPropetryValue);
        }
    }
}
