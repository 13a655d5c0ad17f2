/*
 * Reads the "module" request key and fills the moduleControl placeholder with that module's
 * dashboard content. A module name that is empty or contains path characters loads nothing.
 * "System" loads dashboard items by reflection into a BaseDashboard. Any other module uses its
 * SummaryControl.ascx if that file exists, and otherwise falls back to its DashboardManager items.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Misc;

namespace Lorrerex.Solution.Web.Base
{
	public class BaseLoadBashboardPage : BaseDashboardPage
	{
		//to preserve viewstate needs to be manually added to controls
		public PlaceHolder moduleControl = null;

		public void LoadDashBoardData()
		{
			string module = "";

			if (RequestKeys.ContainsKey("module"))
				module = RequestKeys["module"].ToTrim();

			if (string.IsNullOrEmpty(module))
				return;

			// Rejects separators, colons, tildes and "..", so the module name stays a single
			// folder segment in the control path built below.
			if (module.IndexOfAny(new char[] { '/', '\\', ':', '~' }) >= 0 || module.Contains(".."))
				return;

			object value;
			string controlPath;	

			if (module == "System")
			{
				object controlObj;

				try
				{
					controlObj = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Web", "Lorrerex.Solution.Web.Core.SolutionProcess", "LoadDashboard", new object[] { false }); 
			}
			catch
			{
				// A failed reflection call leaves nothing added to the page.
				controlObj = null;
			}

				if (controlObj != null)
				{
					DashboardItem[] dashboardItems = (DashboardItem[]) controlObj;				
					BaseDashboard dash = new BaseDashboard();
					dash.DashboardItems = dashboardItems;
					moduleControl.Controls.Add(dash);				  
				}
			}
			else
			{
				value = null;
				// For example, a module "Sales" gives "~/Sales/Controls/SummaryControl.ascx".
				controlPath = "~/" + module + "/Controls/SummaryControl.ascx";

				// The manager is only queried when no summary control file exists, because the
				// file takes precedence below.
				if (!System.IO.File.Exists(Server.MapPath(controlPath)))
				{
					try
					{
						value = InvokeMethod(new object[] {false}, module, ".Managers.DashboardManager", "LoadDashboard");						
					}
					catch
					{
						value = null;  
					}				
				}

				//summarycontrol var dashboarddan bunu oku
				if (System.IO.File.Exists(Server.MapPath(controlPath)))
				{
					UserControl control = (UserControl)Page.LoadControl(controlPath);

					if (control != null)
						moduleControl.Controls.Add(control);
				}					
				else if (value != null)
				{
					DashboardItem[] dashboardItems = (DashboardItem[])value;
					BaseDashboard dash = new BaseDashboard();
					dash.DashboardItems = dashboardItems;
					moduleControl.Controls.Add(dash);	
				}
			}
		}

	}
}
