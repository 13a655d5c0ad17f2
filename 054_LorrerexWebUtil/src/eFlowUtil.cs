/*
 * Reaches the eFlow assembly through ReflectionUtilSingleton without deriving from ModuleUtil, so
 * this class lacks ModuleUtil's token and Process helpers. It reads session token values as
 * strings and asks eSolutionProcess.ProcessGoTo for a start page. It also invokes ProcessRedirect
 * and ProcessMain, which return nothing to the caller.
 */
namespace Lorrerex.WebUtil
{
    public class eFlowUtil
    {
        private static readonly string SessionName = "EFlowToken";
        private static readonly string AssemblyName = "Lorrerex.eSolution.eFlow";

        /// <summary>
        /// Same lookup as ModuleUtil.GetTokenValue, but named GetSessionValue and without the eHR
        /// remap. A null result gives an empty string, and other values go through ToString.
        /// </summary>
        public static string GetSessionValue(string sPropertyName)
        {
            // The class name is the assembly plus session name, for example
            // Lorrerex.eSolution.eFlow.EFlowToken.
            string ClassName = AssemblyName + "." + SessionName;

            string sValue = string.Empty;
            object oResult = null;

            oResult = ReflectionUtilSingleton.Instance.GetSessionInstanceValue(SessionName,
                                                                               AssemblyName,
                                                                               ClassName,
                                                                               sPropertyName);
            if (oResult != null)
                sValue = oResult.ToString();

            return sValue;
        }

        /// <summary>
        /// Passes oGoTo as the single argument; a null result becomes an empty start page.
        /// </summary>
        public static string ProcessGoTo(object oGoTo)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessGoTo",
                                                                         new object[] { oGoTo });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        public static void ProcessRedirect()
        {

            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessRedirect",
                                                                         null);

        }

        /// <summary>
        /// Invoked with a null argument list, matching the parameterless ProcessMain form in
        /// ModuleUtil.
        /// </summary>
        public static void ProcessMain()
        {

            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessMain",
                                                                         null);

        }
    }
}
