namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Binds to the eAppraisal assembly. It also offers the array reader.
    /// </summary>
    public class eAppraisalUtil : ModuleUtil
    {
        private static readonly string SessionName = "EAppraisalToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eAppraisal";

        public static string GetTokenValue(string sPropertyName)
        {
            return ModuleUtil.GetTokenValue(AssemblyName, SessionName, sPropertyName);
        }

        /// <summary>
        /// Passes through to ModuleUtil.GetTokenValues.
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
