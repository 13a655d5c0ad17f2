/*
 * Sets up a screen where administrators manage access settings, filtered by company, department,
 * section, leave scheme and, for the eLeave category, leave code. The category comes from the
 * query string on every request, defaulting to "System", and is copied into a hidden field. The
 * first, non-postback load checks the login token for access, hides grid columns, opens the
 * database, fills the dropdowns in order, binds the grid and closes the database. The section list
 * is built from the selected department, so departments must be filled first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Core;
using Lorrerex.Web.Misc;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;
using LoginSession = Lorrerex.WebUtil.LoginSession;
namespace Lorrerex.eSolution

{
	public partial class AccessSetup : BasePage
	{
		#region ' Controls '

		protected HtmlForm Form1;
		protected SiteMapBar ucSiteMapBar;
		protected HtmlTable tblBody;
		protected HtmlTableRow trCompany;
		protected Label lblCompany;
		protected DropDownList ddlCompany;
		protected Label lblDept;
		protected DropDownList ddlDept;
		protected HtmlTableRow trSection;
		protected Label lblSect;
		protected DropDownList ddlSect;
		protected HtmlTableRow trEntpSetup;
		protected Label lblLvSchm;
		protected DropDownList ddlLvSchm;
		protected HtmlTableRow trLeaveCode;
		protected Label lblLeaveCode;
		protected DropDownList ddlLeaveCode;
		protected HtmlTableRow trApplyToType;
		protected Label lblApplyToType;
		protected DropDownList ddlApplyToType;
		protected TextBox txtEmployeeNo;
		protected TextBox txtEmployeeName;
		protected Button btnSearch;
		protected Label lblOrderBy;
		protected DropDownList ddlOrderBy;
		protected HtmlTableRow trCopySup;
		protected DropDownList ddlCopySupField;
		protected Button btnCopySup;
		protected HtmlTableRow trBatchUpdate;
		protected Label lblBatchUpdate;
		protected HyperLink btnSup;
		protected HyperLink btnSup2;
		protected HyperLink btnSup3;
		protected HyperLink btnSup4;
		protected HyperLink btnSup5;
		protected HyperLink btnSup6;
		protected HyperLink btnStin;
		protected HyperLink btnStin2;
		protected HyperLink btnStin3;
		protected HyperLink btnSSup1;
		protected HyperLink btnSSup2;
		protected CustomDataGrid DataGrid1;
		protected HtmlInputHidden hdCategory;
		protected Button btnSave;
		protected Button btnReport;

		#endregion // Controls

		#region ' Page Load '

		protected void Page_Load(object sender, EventArgs e)
		{

			// Enter submits through Save by default; the two employee text boxes are wired at
			// first load to trigger Search instead.
			Form.DefaultButton = btnSave.UniqueID;

			// This runs on postbacks too, so sCategory is set before any event handler reads it.
			if (!string.IsNullOrEmpty(Request.QueryString["category"]))
				sCategory = Request.QueryString["category"];
			else
				sCategory = "System";
			hdCategory.Value = sCategory;

			if (!(IsPostBack))
			{
				txtEmployeeNo.Attributes.Add("onKeyPress", "doClick('" + btnSearch.ClientID + "',event)");
				txtEmployeeName.Attributes.Add("onKeyPress", "doClick('" + btnSearch.ClientID + "',event)");

				LoginToken tokenLogin = (LoginToken)Session["LoginToken"];

				#region ' Preset Access Setup '

				// The built-in ADMIN or ADMINISTRATOR accounts and profile or user admins skip the
				// per-application check below.
				if (!(tokenLogin.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase)
					|| tokenLogin.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase)
					|| tokenLogin.IsProfileAdmin == "1" ||
					tokenLogin.IsUserAdmin == "1"
					)
					)
				{
					// Access depends on the current application, and case is ignored: eHR with
					// EHRAccess "HR" passes, while eTraining and eRecruit accept only "admin". Any
					// application not listed, such as eLeave, gives false.
					bool blnHasAccess =
						(tokenLogin.EApplication == "eAppraisal"
							&& (tokenLogin.EAppraisalAccess.Equals("admin", StringComparison.CurrentCultureIgnoreCase) ||
								tokenLogin.EAppraisalAccess.Equals("hr", StringComparison.CurrentCultureIgnoreCase)))
						|| (tokenLogin.EApplication == "eHR"
							&& (tokenLogin.EHRAccess.Equals("admin", StringComparison.CurrentCultureIgnoreCase) ||
								tokenLogin.EHRAccess.Equals("hr", StringComparison.CurrentCultureIgnoreCase)))
						|| (tokenLogin.EApplication == "eTraining"
							&& tokenLogin.ETrainingAccess.Equals("admin", StringComparison.CurrentCultureIgnoreCase))
						|| (tokenLogin.EApplication == "eJob"
							&& eJobUtil.GetTokenValue("IsUserAdmin") == "1")
						|| (tokenLogin.EApplication == "eRecruit"
							&& tokenLogin.ERecruitAccess.Equals("admin", StringComparison.CurrentCultureIgnoreCase));

					if (!blnHasAccess)
					{
						tblBody.Visible = false;
						// Returning here skips InitializeControl and OpenDB, so nothing is bound.
						MsgBox.MsgPrompt(this, "Access Denied!");
						return;
					}
				}
				#endregion // Preset Access Setup

				InitializeControl();

				// AccessColHide is a positional mask: "010" hides only column 1, and any character
				// other than '1' leaves its column as it is.
				string sHide = tokenLogin.AccessColHide;
				for (int c = 0; c < sHide.Length; c++)
				{
					if (sHide[c].ToString() == "1") DataGrid1.Columns[c].Visible = false;
				}
			
				OpenDB();

				#region ' Initialize '

				trCompany.Visible = LoginSession.CoVersion == "1";
				// Visible also reads false when a containing control is hidden, so the company
				// list is filled only when its row is shown.
				if (ddlCompany.Visible)
				{
					FillDDLCompany();
				}

				// On failure the rest of the setup is skipped, including BindData and CloseDB.
				if (!FillDDLLeaveScheme())
				{
					MsgBox.MsgPrompt(this, DbConn.ErrMsg);
				}
				else
				{
					if (LoginSession.EApplication == "eLeave" && eLeaveUtil.GetTokenValue("UserAdmAccess") != "")
					{
						// eLeave user admins with a UserAdmAccess token get no department or
						// section filter.
						if (LoginSession.IsUserAdmin == "1")
						{
							lblDept.Visible = false;
							ddlDept.Visible = false;
							trSection.Visible = false;
						}
					}

					if (ddlDept.Visible)
						FillDDLDept(tokenLogin);

					// This decides section visibility again and overrides the hide above.
					if (LoginSession.SectAccSetup == "1")
						trSection.Visible = true;
					else
						trSection.Visible = false;
					if (trSection.Visible)
					{
						FillDDLSect();
						lblSect.Text = LoginSession.SectMapDesc;
					}

					#region ' Leave '
					if (sCategory.Equals("eLeave", StringComparison.CurrentCultureIgnoreCase))
					{
						lblLeaveCode.Visible = true;
						ddlLeaveCode.Visible = true;
						trLeaveCode.Visible = true;

						// One leave-code table feeds both the dropdown and the leave list before
						// it is disposed.
						DataTable dtLeave = GetLeaveCodeDataTable();
						FillDDLLeaveCode(dtLeave);
						GetLeaveList(dtLeave);
						dtLeave.Dispose();
					}
					#endregion // Leave

					BindData();
					CloseDB();

					#region ' Button Setup for Access Setup '
					ToggleSupButtons();
					#endregion // Button Setup for Access Setup
				}
				#endregion // Initialize
			}
		}

		#endregion // end Page Load

		#region ' Function '

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal, for example O'Neil
		/// becomes O''Neil; null becomes an empty string.
		/// </summary>
		private static string EscapeSql(string value)
		{
			if (value == null)
				return "";
			return value.Replace("'", "''");
		}

		private void FillDDLCompany()
		{
			ddlCompany.Items.Clear();
			// Loads company codes into the "dtCode" table of DbConn.dbDataSet; the "- ALL -" entry
			// with an empty value is put first.
			bool flag = adpCode.GetCodeLinkByEmployee(ref DbConn, "dtCode", "COM", ActualSubQuery, "COMPANY_CODE");
			if (!flag)
			{
				MsgBox.MsgPrompt(this, adpCode.ErrMsg);
			}
			else
			{
				ddlCompany.Items.Clear();
				ddlCompany.Items.Add(new ListItem("- ALL -", ""));
				foreach (DataRow dr in DbConn.dbDataSet.Tables["dtCode"].Rows)
				{
					ddlCompany.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
				}
				ddlCompany.SelectedIndex = 0;
			}
		}

		private void FillDDLDept(LoginToken tokenLogin)
		{
			string empDept = "";
			string sqlDept = "";
			bool flag = false;

			#region ' Department Access '

			// With AdmDeptView "2" the default department key and field stay in place. Otherwise a
			// field such as "DIV_CODE" gives the label "DIV:", and DeptMapDesc, when set, replaces
			// that label.
			if (tokenLogin.AdmDeptView != "2")
			{
				#region ' set search key '
				if (tokenLogin.DeptMapKey != "")
					sDepartmentKey = tokenLogin.DeptMapKey;

				if (!(tokenLogin.DeptMapField == ""))
				{
					sDepartmentField = tokenLogin.DeptMapField;
					lblDept.Text = tokenLogin.DeptMapField.Replace("_CODE", ":");
				}

				if (tokenLogin.DeptMapDesc != "")
					lblDept.Text = tokenLogin.DeptMapDesc;
				#endregion
			}

			// AdmDeptView "1" limits the list to the user's own department, read from the first
			// row of the EMPLOYEE query.
			if (tokenLogin.AdmDeptView == "1")
			{
				sqlDept = "select " + sDepartmentField
					+ " from EMPLOYEE where EMP_NO = '" + EscapeSql(tokenLogin.EmpNo) + "' order by EMP_ALIAS,EMP_NAME";
				System.Data.DataTable dtTemp = new System.Data.DataTable();
				flag = DbConn.OpenTable(sqlDept, ref dtTemp);
				if (!flag)
				{
					MsgBox.MsgPrompt(this, DbConn.ErrMsg);
					// On failure the connection is closed and the dropdown is left unchanged,
					// because its items are not cleared until later.
					CloseDB();
					return;
				}

				if (dtTemp.Rows.Count > 0)
					empDept = dtTemp.Rows[0][0].ToString().Trim();
				dtTemp.Dispose();
			}
			#endregion

			DataTable dt;
			dt = GetDepartmentTable();

			// The current selection is captured before clearing so it can be restored if that
			// value is still listed.
			string sSelectVal = ddlDept.SelectedValue;
			ddlDept.Items.Clear();

			if (dt != null)
			{
				foreach (DataRow dr in dt.Rows)
				{
					bool blnIsMatch;
					// With empDept "D01" only the row whose CODE is D01 is kept; an empty empDept
					// keeps every row and later adds "ALL".
					if (empDept != "")
						blnIsMatch = (empDept == dr["CODE"].ToString().Trim());
					else
						blnIsMatch = true;

					if (blnIsMatch)
						ddlDept.Items.Add(new ListItem(dr["DESC"].ToString().Trim() + " [" + dr["CODE"].ToString().Trim() + "]", dr["CODE"].ToString().Trim()));
				}
			}

			if (empDept == "")
				ddlDept.Items.Add("ALL");

			if (ddlDept.Items.FindByValue(sSelectVal) != null)
				ddlDept.SelectedValue = sSelectVal;

			// A DefDdlVal of "ALL" overrides any restored selection when "ALL" is in the list;
			// for a department-restricted user it is not, and the selection is kept.
			if (eLeaveUtil.GetTokenValue("DefDdlVal") != "")
			{
				if (eLeaveUtil.GetTokenValue("DefDdlVal") == "ALL" && ddlDept.Items.FindByValue("ALL") != null)
					ddlDept.SelectedValue = "ALL";
			}
		}

		/// <summary>
		/// Lists section codes used by employees in the selected department, or by all employees
		/// when "ALL" is selected, through the OR clause. It must run after FillDDLDept.
		/// </summary>
		private void FillDDLSect()
		{
			DataTable dtTemp = new DataTable();
			string sDeptValue = EscapeSql(ddlDept.SelectedValue);
			string strSQL = "SELECT [CODE],[DESC] FROM CODE "
				+ "WHERE CATEGORY='" + EscapeSql(LoginSession.SectMapKey) + "' "
				+ "AND [CODE] IN (" +
				" SELECT DISTINCT " + LoginSession.SectMapField + " FROM EMPLOYEE " +
				" WHERE (" + sDepartmentField + "='" + sDeptValue + "' OR '" + sDeptValue + "'='ALL')" +
				") " +
				"ORDER BY [DESC]";
			// The result flag is not checked; the loop simply reads whatever rows dtTemp holds.
			bool flag = DbConn.OpenTable(strSQL, ref dtTemp);
			ddlSect.Items.Clear();
			foreach (DataRow dr1 in dtTemp.Rows)
			{
				ddlSect.Items.Add(new ListItem(dr1["DESC"].ToString().Trim() + " [" + dr1["CODE"].ToString().Trim() + "]", dr1["CODE"].ToString().Trim()));
			}
			dtTemp.Dispose();
			
			// "ALL" is always appended last, so it becomes the selection only when DefDdlVal is
			// "ALL"; otherwise the first listed section is selected by default.
			ddlSect.Items.Add("ALL");

			if (eLeaveUtil.GetTokenValue("DefDdlVal") != "")
			{
				if (eLeaveUtil.GetTokenValue("DefDdlVal") == "ALL")
					ddlSect.SelectedValue = "ALL";
			}
		}

		#endregion // Function
	}
}
