/*
 * Lists the modules available to the user's company as links on the mobile home page, sorted by
 * SORT_NO, and marks the master page as a dashboard. Each module row gets a PAGE column holding
 * its mobile page from ModuleHandler. The module code is added as a query parameter when that page
 * has none.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Core;
using Lorrerex.Solution.Web.Mobile;

namespace Lorrerex.Solution.Web.m
{
	public partial class Home : MobileBasePage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				InitControls();
			}
		}

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Only set when the master is Flatty; other masters are left untouched.
            var master = Page.Master as Flatty;
            if (master != null) master.IsDashboard = true;
        }

		private void InitControls()
		{
			//显示页面模块链接
			ModuleHandler moduleHandler = new ModuleHandler(Credential, true);
			DataTable dat = moduleHandler.GetModules(false, SignInToken.Company, false);
			if (dat != null)
			{
				//生成页面链接路径
				if (!dat.Columns.Contains("PAGE")) dat.Columns.Add("PAGE");
				foreach (DataRow row in dat.Rows)
				{
					string code = row["CODE"].ToTrim();
					// A missing or blank SORT_NO becomes "0", so such modules sort with zero.
					if (row["SORT_NO"] == DBNull.Value || row["SORT_NO"].ToString().Trim().Length == 0) row["SORT_NO"] = "0";
					string strpage = LoadMobilePage(code);
					if (!string.IsNullOrEmpty(strpage))
					{
						bool hasQs = strpage.IndexOf('?') > -1;//是否含有参数?
                        // For code eLeave, a page "~/m/x.aspx" becomes "~/m/x.aspx?module=eLeave".
                        // A page that already has '?' is kept as is, and an empty page stays
                        // empty.
                        strpage += hasQs ? "" : "?module=" + code;
					}
					row["PAGE"] = strpage;
				}
				dat.AcceptChanges();

				//eEmployee不用显示
				DataView dv = new DataView(dat) { RowFilter = "CODE <> 'eEmployee'", Sort = "SORT_NO asc" };
				// ToTable copies only the filtered, sorted rows, and that copy is what gets bound
				// to lvModule.
				dat = dv.ToTable();

				lvModule.DataSource = dat;
				lvModule.DataBind();
			}
		}

		/// <summary>
		/// Public so the page markup can also call it. Each call creates a new ModuleHandler with
		/// the current Credential.
		/// </summary>
		public string LoadMobilePage(string module)
		{
			string mobileName = new ModuleHandler(Credential, false).LoadMobilePage(module);
			return mobileName;
		}
	}
}
