/*
 * Ties the one-argument token getter and setter to the eTransfer assembly and ETransferToken
 * session, leaving class-name building and reflection to ModuleUtil.
 */
namespace Lorrerex.WebUtil
{
    public class eTransferUtil : ModuleUtil
    {
        private static readonly string SessionName = "ETransferToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eTransfer";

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
