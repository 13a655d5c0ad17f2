/*
 * Forwards eTraining token reads and writes to ModuleUtil under the ETrainingToken session. Reads
 * yield strings, with an empty string when the reflected lookup returns null.
 */
using Lorrerex.DbUtil;

namespace Lorrerex.WebUtil
{
    public class eTrainingUtil : ModuleUtil
    {
        private static readonly string SessionName = "ETrainingToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eTraining";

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
