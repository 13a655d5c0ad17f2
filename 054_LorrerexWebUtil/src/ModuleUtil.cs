/*
 * Reaches module assemblies only through ReflectionUtilSingleton. The token methods read or write
 * a property of a per-module session object. The Process methods invoke a named method on a class
 * in the given assembly and turn its result into a page string, a menu object or a search result.
 * Every Process method has a form that targets the class AssemblyName + ".eSolutionProcess", and
 * most also have a form that takes ClassName instead. The class keeps no state between calls; the
 * per-module subclasses pass fixed assembly and session names into these statics.
 */
using System;
using System.Linq;
using System.Web;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Has no fields and only static members. Subclasses add one-argument GetTokenValue and
    /// SetTokenValue overloads with their own fixed names. The three-argument versions and the
    /// Process methods stay callable through a subclass name, such as eLeaveUtil.ProcessMain(name),
    /// because static members are inherited.
    /// </summary>
    public class ModuleUtil
    {   
        /// <summary>
        /// Builds the class name from the assembly and session names, asks the reflection singleton
        /// for that property on the session instance, and converts any result to a string.
        /// GetSessionInstanceValue takes its arguments as session, assembly, class, property, which
        /// is not this method's own order.
        /// </summary>
        public static string GetTokenValue(string AssemblyName, string SessionName, string sPropertyName)
        {
            // For example, eLeave gives Lorrerex.eSolution.eLeave.ELeaveToken.
            string ClassName = AssemblyName + "." + SessionName;
            // The same eHR to eEmployee remap appears in GetTokenValues and SetTokenValue, and all
            // three must stay alike, or reads and writes would pass different class names for the
            // same token. Only the exact pair of this assembly with EEmployeeToken triggers it,
            // and neither eHRUtil (EHRToken) nor eEmployeeUtil (eEmployee assembly) passes that
            // pair.
            if (AssemblyName == "Lorrerex.eSolution.eHR" && SessionName == "EEmployeeToken")
            {
                ClassName = "Lorrerex.eSolution.eEmployee." + SessionName;
            }

            // The result is an empty string when the lookup yields null, so callers cannot tell a
            // missing value from one that is an empty string.
            string sValue = string.Empty;
            object oResult = null;


            oResult = ReflectionUtilSingleton.Instance.GetSessionInstanceValue(SessionName, 
                                                                               AssemblyName, 
                                                                               ClassName,
                                                                               sPropertyName);
            // Non-string results go through ToString, so a stored true reads back as "True" and an
            // int 5 as "5".
            if (oResult != null)
                sValue = oResult.ToString();

            return sValue;
        }

        /// <summary>
        /// Performs the same lookup as the setter, including the eHR to eEmployee class remap. The
        /// lookup result is returned as a string array, or null when it is missing or of another
        /// type.
        /// </summary>
        public static string[] GetTokenValues(string AssemblyName, string SessionName, string sPropertyName)
        {
            string ClassName = AssemblyName + "." + SessionName;
            // The EEmployeeToken class is looked up under the eEmployee namespace even though the
            // assembly loaded is eHR. Without this the class name would be
            // Lorrerex.eSolution.eHR.EEmployeeToken.
            if (AssemblyName == "Lorrerex.eSolution.eHR" && SessionName == "EEmployeeToken")
            {
                ClassName = "Lorrerex.eSolution.eEmployee." + SessionName;
            }

            string[] sValues = null;
            object oResult = null;
            
            oResult = ReflectionUtilSingleton.Instance.GetSessionInstanceValue(SessionName,
                                                                               AssemblyName,
                                                                               ClassName,
                                                                               sPropertyName);
            // A single string or a List<string> stored under the property also gives null here,
            // because only an actual string[] passes the as cast and no ToString conversion is
            // applied.
            sValues = oResult as string[];
            return sValues;
           
        }

        /// <summary>
        /// Passes the same session, assembly and remapped class names that GetTokenValue uses, so
        /// both address the same property. The value is passed on as an object with no conversion
        /// to string.
        /// </summary>
        public static void SetTokenValue(string AssemblyName, string SessionName, string sPropertyName, object oPropetryValue)
        {
            string ClassName = AssemblyName + "." + SessionName;
            if (AssemblyName == "Lorrerex.eSolution.eHR" && SessionName == "EEmployeeToken")
            {
                ClassName = "Lorrerex.eSolution.eEmployee." + SessionName;
            }

            ReflectionUtilSingleton.Instance.SetSessionInstanceValue(SessionName, 
                                                                     AssemblyName, 
                                                                     ClassName,
                                                                     sPropertyName,
                                                                     oPropetryValue);
        }

        /// <summary>
        /// With a module assembly such as Lorrerex.eSolution.eLeave, the target class is
        /// Lorrerex.eSolution.eLeave.eSolutionProcess. oGoTo is its only argument, and a null
        /// result becomes an empty start page.
        /// </summary>
        public static string ProcessGoTo(string AssemblyName, object oGoTo)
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
        /// <summary>
        /// ClassName replaces the default AssemblyName + ".eSolutionProcess" target and is passed
        /// to InvokeMethod unchanged; everything else matches the overload above.
        /// </summary>
        public static string ProcessGoTo(string AssemblyName, string ClassName, object oGoTo)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessGoTo",
                                                                         new object[] { oGoTo });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }


        /// <summary>
        /// The argument array is DbConn then oGoTo. That order has to match the parameters of the
        /// invoked ProcessGoToWithQuery, because reflection passes the values by position.
        /// </summary>
        public static string ProcessGoToWithQuery(string AssemblyName, object DbConn, object oGoTo)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessGoToWithQuery",
                                                                         new object[] { DbConn, oGoTo });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// ClassName form of ProcessGoToWithQuery; a null result again yields an empty string
        /// rather than null.
        /// </summary>
        public static string ProcessGoToWithQuery(string AssemblyName, string ClassName, object DbConn, object oGoTo)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessGoToWithQuery",
                                                                         new object[] { DbConn, oGoTo });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Passes null as the argument list. The parameterless targets here are all invoked this
        /// way: ProcessGoToWithDefault, ProcessRedirect, ProcessMain and the menu click handler.
        /// </summary>
        public static string ProcessGoToWithDefault(string AssemblyName)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessGoToWithDefault",
                                                                         null);

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        public static string ProcessGoToWithDefault(string AssemblyName, string ClassName)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessGoToWithDefault",
                                                                         null);

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Sends only DbConn. Like the other string-returning wrappers, it converts any non-null
        /// result with ToString.
        /// </summary>
        public static string ProcessGoToByDefaultWithQuery(string AssemblyName, object DbConn)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessGoToByDefaultWithQuery",
                                                                         new object[] { DbConn });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        public static string ProcessGoToByDefaultWithQuery(string AssemblyName, string ClassName, object DbConn)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessGoToByDefaultWithQuery",
                                                                         new object[] { DbConn });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Parameterless ProcessRedirect on eSolutionProcess; an empty string means no page came
        /// back.
        /// </summary>
        public static string ProcessRedirect(string AssemblyName)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessRedirect",
                                                                         null);

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Overload resolution matters here. A call like ProcessRedirect(asm, somePage) with a
        /// string second argument binds to this (string, string) form and treats the text as
        /// ClassName, not as an index page. To pass a string page, cast it to object so that the
        /// (string, object) overload below is chosen.
        /// </summary>
        public static string ProcessRedirect(string AssemblyName, string ClassName)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessRedirect",
                                                                         null);

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Chosen only when the second argument's static type is not string. Its value goes as the
        /// single argument to ProcessRedirect on eSolutionProcess.
        /// </summary>
        public static string ProcessRedirect(string AssemblyName, object sIndexPage)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessRedirect", 
                                                                         new object[] { sIndexPage });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// The three-argument form avoids the ambiguity above: ClassName and the page are separate
        /// parameters, so a string page can be passed directly.
        /// </summary>
        public static string ProcessRedirect(string AssemblyName, string ClassName, object sIndexPage)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessRedirect", 
                                                                         new object[] { sIndexPage });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Sends DbConn as the only argument to ProcessRedirectWithQuery on eSolutionProcess.
        /// </summary>
        public static string ProcessRedirectWithQuery(string AssemblyName, object DbConn)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessRedirectWithQuery", 
                                                                         new object[] { DbConn });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        public static string ProcessRedirectWithQuery(string AssemblyName, string ClassName, object DbConn)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessRedirectWithQuery", 
                                                                         new object[] { DbConn });

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Starts from an empty MenuActionItemList, which is returned when the reflected call
        /// yields null. A non-null result that is not a MenuActionItemList becomes null through the
        /// as cast. Callers therefore get an empty list, the module's list, or null.
        /// </summary>
        public static MenuActionItemList ProcessLeftNew(string AssemblyName, object oModule)
        {
            MenuActionItemList oResult = new MenuActionItemList();
                        
            object oTempResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                AssemblyName + ".eSolutionProcess",
                "ProcessLeftNew",
                   new object[] { oModule });

            if (oTempResult != null)
                oResult = oTempResult as MenuActionItemList;

            return oResult;
        }

        /// <summary>
        /// Returns the raw reflection result with no cast and no empty-list default, so a null from
        /// the module passes straight through.
        /// </summary>
        public static object ProcessLeftNew(string AssemblyName, string ClassName, object oModule)
        {
                      
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessLeftNew",
                                                                         new object[] { oModule });

            return oResult;
        }

        /// <summary>
        /// Builds a default TopMenuItem from the role and menu first. That default is returned as
        /// is for assemblies outside the list below, and also when the reflected call returns null.
        /// </summary>
        public static TopMenuItem ProcessTopMenu(string AssemblyName, object oRole, object oMenu, bool bGenerateDefaultSelMenuItm)
        {
            TopMenuItem oResult = new TopMenuItem(oRole, oMenu);

            //Skip core menu for modules without core class in assembly
            if (!(AssemblyName.Contains("eAppraisal")  || AssemblyName.Contains("eLeave") ||
                 AssemblyName.Contains("eCrew") || AssemblyName.Contains("eHR") ||
                 AssemblyName.Contains("eAttendance") || AssemblyName.Contains("eTimeClock")))
            {
                // The checks are ordinal, case-sensitive substring matches.
                // Lorrerex.eSolution.ePayroll returns the default here, while
                // Lorrerex.eSolution.eLeave goes on to reflection. AssemblyName must not be null,
                // since Contains is called on it before anything else.
                return oResult;
            }

            // Arguments go in the order role, menu, flag, with the bool boxed into the object
            // array. The cast below gives null for any result that is not a TopMenuItem.
            object oTempResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                               AssemblyName + ".eSolutionProcess",
                                                                               "ProcessTopMenu",
                                                                               new object[] { oRole, oMenu, bGenerateDefaultSelMenuItm });

            if (oTempResult != null)
                oResult = oTempResult as TopMenuItem;

            return oResult;
        }

        /// <summary>
        /// Asks eSolutionProcess.ProcessMain for a start page with no arguments; null becomes an
        /// empty string.
        /// </summary>
        public static string ProcessMain(string AssemblyName)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessMain",
                                                                         null);

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        public static string ProcessMain(string AssemblyName, string ClassName)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessMain",
                                                                         null);

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// DbConn is the single argument to ProcessMainWithQuery; the ClassName form below differs
        /// only in its target class.
        /// </summary>
        public static string ProcessMainWithQuery(string AssemblyName, object DbConn)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "ProcessMainWithQuery", 
                                                                         new object[] { DbConn }); 

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        public static string ProcessMainWithQuery(string AssemblyName, string ClassName, object DbConn)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         ClassName,
                                                                         "ProcessMainWithQuery", 
                                                                         new object[] { DbConn }); 

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Exists only in the eSolutionProcess form, with no ClassName overload. It takes no
        /// arguments and maps null to an empty string.
        /// </summary>
        public static string Process_UserControl_ApplicationMenu_MenuItemClick(string AssemblyName)
        {
            string sStartPage = "";
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                         AssemblyName + ".eSolutionProcess",
                                                                         "Process_UserControl_ApplicationMenu_MenuItemClick",
                                                                         null);

            if (oResult != null)
                sStartPage = oResult.ToString();

            return sStartPage;
        }

        /// <summary>
        /// Returns null when the module returns nothing or returns an object that is not an
        /// IndexSearchItem. Unlike the string wrappers, it has no empty default.
        /// </summary>
        public static IndexSearchItem ProcessIndexSearch(string AssemblyName, string sSearchString)
        {
      
            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                          AssemblyName + ".eSolutionProcess",
                                                                          "ProcessIndexSearch",
                                                                          new object[] { sSearchString });

            return oResult as IndexSearchItem;
        }
    }
}
