/*
 * Fixes the ERecruitToken session and eRecruit assembly names and forwards string reads,
 * string-array reads and object writes to ModuleUtil, which reflects into
 * Lorrerex.eSolution.eRecruit.ERecruitToken.
 */
namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Binds to the eRecruit assembly.
    /// </summary>
    public class eRecruitUtil : ModuleUtil
    {
        private static readonly string SessionName = "ERecruitToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eRecruit";

        public static string GetTokenValue(string sPropertyName)
        {
            return ModuleUtil.GetTokenValue(AssemblyName, SessionName, sPropertyName);
        }

        /// <summary>
        /// Passes through to ModuleUtil.GetTokenValues.
        /// </summary>
        public static string[] GetTokenValues(string sPropertyName)
        {
            // Returns null unless the stored value is an actual string[].
            return ModuleUtil.GetTokenValues(AssemblyName, SessionName, sPropertyName);
        }

        public static void SetTokenValue(string sPropertyName, object oPropetryValue)
        {
            ModuleUtil.SetTokenValue(AssemblyName, SessionName, sPropertyName, oPropetryValue);
        }

    }
}
