/*
 * Renders a dashboard for one module into the moduleControl placeholder, for signed-in users only.
 * The module comes from the "module" request key and must pass a folder-name check, because it
 * ends up in a virtual path and a type name. "System" loads items from
 * SolutionProcess.LoadDashboard by reflection. Any other module uses its SummaryControl.ascx if
 * that file exists, and otherwise calls DashboardManager.LoadDashboardMobile. Reflection failures
 * are swallowed, so the placeholder just stays empty.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Web.m
{
    public partial class LoadDashBoard : BasePage
    {
        protected void Page_PreInit(object sender, EventArgs e)
        {
            // Without a sign-in token the response is ended here, before Load runs.
            if (SignInToken == null)
            {
                //End the Response
                Response.End();
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
        }

        private void InitControls()
        {
            if (Session["SignInToken"] == null)
                return;

            string module = "";

            if (RequestKeys.ContainsKey("module"))
            {
                module = RequestKeys["module"].ToTrim();
            }

            // An empty or rejected name leaves the placeholder empty instead of failing.
            if (string.IsNullOrEmpty(module) || !IsModuleFolderName(module))
            {
                return;
            }


            if (module == "System")
            {

                object objDash;
                try
                {
                    // Any exception from the reflective call is treated as "no dashboard". A
                    // non-null result is assumed to be a DashboardItem array by the cast below.
                    objDash = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Web", "Lorrerex.Solution.Web.Core.SolutionProcess", "LoadDashboard", false);
                }
                catch
                {
                    objDash = null;
                }

                if (objDash != null)
                {
                    DashboardItem[] dashboardItems = (DashboardItem[])objDash;
                    Base.Controls.BaseDashboardControl dashboardControl = new Base.Controls.BaseDashboardControl();
                    dashboardControl.DashboardItems = dashboardItems;

                    moduleControl.Controls.Add(dashboardControl);
                }

            }
            else
            {
                //if module have UserControl,dashboardItems was null
                object dashboardItems = null;

                // For module "Claim" this is "~/Claim/Controls/SummaryControl.ascx".
                string userControlFile = "~/" + module + "/Controls/SummaryControl.ascx";
                // The manager is only called when no summary control exists, so an existing .ascx
                // always takes precedence over dashboard items.
                if (!System.IO.File.Exists(Server.MapPath(userControlFile)))
                {
                    try
                    {
                        dashboardItems = InvokeMethod(new object[] { false }, module, ".Managers.DashboardManager", "LoadDashboardMobile");
                    }
                    catch
                    {
                        dashboardItems = null;
                    }
                }

                if (System.IO.File.Exists(Server.MapPath(userControlFile)))
                {
                    UserControl uControl = (UserControl)Page.LoadControl(userControlFile);

                    if (uControl != null)
                    {
                        moduleControl.Controls.Add(uControl);
                    }

                }
                else if (dashboardItems != null)
                {
                    DashboardItem[] tempItem = (DashboardItem[])dashboardItems;
                    Base.Controls.BaseDashboardControl dashboardControl = new Base.Controls.BaseDashboardControl();
                    dashboardControl.DashboardItems = tempItem;

                    moduleControl.Controls.Add(dashboardControl);

                }
            }
        }

        /// <summary>
        /// Rejects characters invalid in file names, which include path separators, plus any "..",
        /// and "~". So "../x" and "~x" both fail, while "Claim" passes.
        /// </summary>
        private static bool IsModuleFolderName(string module)
        {
            return module.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
                && module.IndexOf("..", StringComparison.Ordinal) < 0
                && module.IndexOf('~') < 0;
        }

        /// <summary>
        /// Builds the type name from ModuleEntity.FullName plus callFullName. Only "Claim" has
        /// ".Business" inserted, giving FullName + ".Business.Managers.DashboardManager". It
        /// creates that type with the current Credential and invokes methodName with objParam.
        /// </summary>
        private object InvokeMethod(object[] objParam, string module, string callFullName, string methodName)
        {
            var moduleEntity = new ModuleEntity { Value = module };
            string moduleName = moduleEntity.FullName;
            if (module == "Claim") moduleName += ".Business";

            dynamic objAppraisal = ReflectionUtilSingleton.Instance.CreateInstance(moduleName ?? "", moduleName + callFullName, Credential);
            object objResult = ReflectionUtilSingleton.Instance.InvokeMethod((object)objAppraisal, methodName, objParam);

            return objResult;
        }
    }
}
