/*
 * Renders one dashboard widget's content for the module request key. System gets items from
 * SolutionProcess; any other module gets its Controls/SummaryControl.ascx or, failing that, the
 * items from its dashboard manager through InvokeMethod. The result goes into moduleControl, and
 * the class inherits BaseDashboardPage's sign-in check.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseLoadDashBoardPage : BaseDashboardPage
    {
        #region MODULE CONTROL
        /// <summary>
        /// Receives the single control rendered for the requested module.
        /// </summary>
        public PlaceHolder moduleControl;
        #endregion

        #region LOAD MODULE
        public void LoadDashBoardData()
        {
            String strModule = "";

            if (RequestKeys.ContainsKey("module")) strModule = RequestKeys["module"].ToTrim();

            // An absent or blank module key renders nothing.
            if (String.IsNullOrEmpty(strModule)) return;

            object o;

            if (strModule == "System")
            {
                object k;
                try
                {
                    // Called with false; the dashboard page only tests this method's result for
                    // null when called with true.
                    k = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod("Lorrerex.Solution.Web.Base", "Lorrerex.Solution.Web.Base.Core.SolutionProcess", "LoadDashboard", new object[] { false });
                }
                catch
                {
                    k = null;
                }

                if (k != null)
                {
                    var xDashboardItems = (DashboardItem[])k;
                    var xDashboardControl = new BaseDashboardControl { DashboardItems = xDashboardItems };
                    moduleControl.Controls.Add(xDashboardControl);
                }
            }
            else
            {
                o = null;

                String strPhysicalPath = String.Format("~/{0}/Controls/SummaryControl.ascx", strModule);

                // The manager is tried only when no SummaryControl.ascx exists, so the user
                // control wins when both are present.
                if (!File.Exists(Server.MapPath(strPhysicalPath)))
                {
                    try
                    {
                        o = InvokeMethod(new object[] { false }, strModule, ".Managers.DashboardManager", "LoadDashboard");
                    }
                    catch
                    {
                        o = null;
                    }
                }

                if (File.Exists(Server.MapPath(strPhysicalPath)))
                {
                    var control = (UserControl)Page.LoadControl(strPhysicalPath);

                    if (control != null) moduleControl.Controls.Add(control);
                }
                else if (o != null)
                {
                    // The manager's result must be a DashboardItem array, or this cast throws.
                    DashboardItem[] xDashboardItems = (DashboardItem[])o;
                    Control xSummaryControl = GetDashboard(xDashboardItems);

                    moduleControl.Controls.Add(xSummaryControl);
                }
            }
        }

        /// <summary>
        /// Override point for rendering manager items; the default wraps them in a
        /// BaseDashboardControl, as the System branch does directly.
        /// </summary>
        protected virtual Control GetDashboard(DashboardItem[] dashboardItms)
        {
            var xDashboardControl = new BaseDashboardControl { DashboardItems = dashboardItms };
            return xDashboardControl;
        }
        #endregion
    }
}
