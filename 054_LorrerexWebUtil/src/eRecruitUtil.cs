namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Binds to the eRecruit assembly. GetTokenValues returns null as ModuleUtil is written.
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
        /// Passes through to ModuleUtil.GetTokenValues, which always returns null in the code
        /// shown.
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
