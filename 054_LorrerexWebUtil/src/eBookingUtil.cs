/*
 * Forwards token reads and writes for eBooking to ModuleUtil with fixed names, which makes the
 * class Lorrerex.eSolution.eBooking.EBookingToken. A null lookup reads back as an empty string.
 */
namespace Lorrerex.WebUtil
{
    public class eBookingUtil : ModuleUtil
    {
        private static readonly string SessionName = "EBookingToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eBooking";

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
