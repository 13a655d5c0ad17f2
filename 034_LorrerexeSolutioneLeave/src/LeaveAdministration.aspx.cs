/*
 * Shows and saves the leave settings (LEAVESET rows) for one period, either as a default row with
 * no company, leave scheme or leave code, or for a chosen company, scheme and leave code. On the
 * first request Page_Load fills the company, scheme, leave-code, period, prorate and cut-off
 * lists, then calls BindData; each selection change rebuilds the lists that depend on it and calls
 * BindData again. BindData first caches the period's default row in hidden fields for the copy
 * button, then picks which controls show, loads the matching row and sets the B/F method's enabled
 * state. Save validates, then updates or inserts, and can recalculate leave with one log row per
 * employee and leave code. Each handler that reads the database opens DbConn before these helpers
 * run and closes it afterwards.
 */
#region using
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using Lorrerex.Engine.Leave.Adapter;
#endregion using

namespace Lorrerex.eSolution.eLeave
{
	public partial class LeaveAdministration : ELeaveBasePage
	{
		/// <summary>
		/// Shared adapter for every lookup, bind, insert and update on this page; its ErrMsg is
		/// copied into the page's ErrMsg after a failed call.
		/// </summary>
		private LeaveAdapter adpLeave = new LeaveAdapter();
		/// <summary>
		/// Filter object passed to the leave-code binders; the handlers set Company and
		/// lblLeaveScheme on it from the current selections before each bind.
		/// </summary>
		private LeaveClass objLeaveClass = new LeaveClass();

		#region init

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();

			base.OnInit(e);

		}

		private void InitializeComponent()
		{

		}
		#endregion init

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// The Length check keeps Substring(0, 1) from throwing on an empty right string; a
				// first character of "1" hides the Save button for this admin.
				if (LoginSession.IsUserAdmin == "1")
					if (ELeaveSession.UserAdmRight != "" && ELeaveSession.UserAdmRight.Length >= 1)
						if (ELeaveSession.UserAdmRight.Substring(0, 1) == "1")
							btnSave.Visible = false;

				// Sets which enterprise rows, labels and lists are visible; the Visible checks
				// below and in BindLeaveScheme depend on this running first.
				adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblLvSchm, ref ddlCompany, ref ddlLvSchm);	// for enterprise setup display.

				// Fills the prorate list before any database reads, so BindData and EnDisable can
				// select and test its values.
				if (!adpLeave.ItemListDDLProrateEnt(ref ddlProrateEnt))
				{
					ErrMsg = "Error when generating the prorate entitlement list."; return;
				}

				OpenDB();

				#region Bind lblCompany
				// The "<default>" entry has an empty value, and an empty company together with an
				// empty scheme is what selects the default row in BindData, AddDataItem and
				// DeleteData.
				if (ddlCompany.Visible)
				{
					ddlCompany.Items.Clear();
					ListItem lstItem = new ListItem();
					lstItem.Value = "";
					lstItem.Text = "<default>";
					ddlCompany.Items.Add(lstItem);

					if (ddlCompany.Enabled == true)
					{
						if (!adpLeave.BindDataDDLEntpGrp1(ref  DbConn, ref ddlCompany))
						{
							ErrMsg = adpLeave.ErrMsg; CloseDB();
							return;
						}
						// Starts on the empty "<default>" entry, so the first display shows the
						// default settings.
						ddlCompany.SelectedValue = "";
					}
				}
				#endregion
				BindLeaveScheme();	// & Bind Leave Scheme

				#region Bind each leave code
				objLeaveClass.Company = ddlCompany.SelectedValue;
				objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;

				ddlLvCode.Items.Clear();
				// The leave-code list depends on both the company and the scheme, so it is bound
				// after both of them.
				if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
				{
					ErrMsg = adpLeave.ErrMsg; CloseDB(); return;
				}
				#endregion
				#region Bind lblPeriod
				DataTable tbl1 = new DataTable();
				// Loads the list of periods; the result is read only through its PERIOD column.
				bool flgOK = adpLeave.OpenTableLeaveSet(ref DbConn, "", ref tbl1, (int)LeaveAdapter.LeaveSetCol.LeaveYear);
				if (!flgOK) { ErrMsg = DbConn.ErrMsg; CloseDB(); return; }

				ddlPeriod.Items.Clear();

				foreach (DataRow _row in tbl1.Rows)
				{
					ListItem lstItem = new ListItem();
					lstItem.Value = _row["PERIOD"].ToString().Trim();
					lstItem.Text = _row["PERIOD"].ToString().Trim();
					ddlPeriod.Items.Add(lstItem);

					// Preselects the login year; if no period matches it, the list keeps its first
					// item.
					if (_row["PERIOD"].ToString().Trim() == LoginSession.Year)
						ddlPeriod.SelectedValue = _row["PERIOD"].ToString().Trim();
				}
				#endregion 

				#region Bind DDL Cut Off Day
				DataTable tbl3 = new DataTable();
				flgOK = adpLeave.OpenTableQueryCutOff(ref  DbConn, "", "", ref tbl3, 1);
				if (!flgOK) { return; }

				ddlCutOff.Items.Clear();
				ListItem itemCutOff = new ListItem();
				itemCutOff.Value = "";
				itemCutOff.Text = "";
				ddlCutOff.Items.Add(itemCutOff);

				// The empty first item lets BindData and btnCopy fall back to "" when a stored
				// cut-off value is not in the list.
				foreach (DataRow _row in tbl3.Rows)
				{
					ListItem item = new ListItem();
					item.Value = _row["DESC"].ToString().Trim();
					item.Text = _row["DESC"].ToString().Trim();
					ddlCutOff.Items.Add(item);
				}
				#endregion
				// The caption names the year before the selected one; a selected period of 2024
				// gives "Copy all settings from 2023 year".
				btnCopySettings.Text = "Copy all settings from " + Convert.ToString(ddlPeriod.SelectedValue.ToInt() - 1) + " year";
				BindData();
				CloseDB();
			}
			// Set outside the IsPostBack check, so it runs on every request; the script disables
			// the button and then posts back explicitly through the generated postback call.
			btnSave.Attributes.Add("OnClick", "javascript:disableButton();" + ClientScript.GetPostBackEventReference(btnSave, ""));
		}

		/// <summary>
		/// Refreshes the form for the current period and selections; it needs an open DbConn and
		/// lists that are already filled.
		/// </summary>
		private void BindData()
		{
			// Runs first so the hidden fields always hold the period's default row, whatever row
			// is shown below.
			if (!SetHiddenValue())
			{
				ErrMsg = DbConn.ErrMsg;
				CloseDB(); return;
			}

			#region Display / UnDisplay each column
			// Three layouts: default row with enterprise level "" or "0" uses the numeric cut-off
			// box; default row at any other level uses the cut-off list; a company or scheme
			// choice adds the leave-code row and relabels the sick-leave choice.
			if (ddlLvSchm.SelectedValue.Trim() == ""
				&& ddlCompany.SelectedValue.Trim() == ""
				&& (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0"))
			{
				trLeaveCode.Visible = false;
				txtLvCutOffDay.Visible = true;
				ddlCutOff.Visible = false;
				lblProSickLv.Text = "Prorate Sick Leave";

			}
			else if (ddlLvSchm.SelectedValue.Trim() == ""
				&& ddlCompany.SelectedValue.Trim() == "")
			{
				trLeaveCode.Visible = false;
				txtLvCutOffDay.Visible = false;
				ddlCutOff.Visible = true;
				lblProSickLv.Text = "Prorate Sick Leave";
			}
			else
			{
				trLeaveCode.Visible = true;
				txtLvCutOffDay.Visible = false;
				ddlCutOff.Visible = true;
				lblProSickLv.Text = "Prorate";
			}
			#endregion 

			DataTable dtbl = new DataTable();
			bool flagOK;
			// Mode 3 reads the default row for the period; mode 1 reads the row keyed by company,
			// scheme, leave code and period.
			if (ddlCompany.SelectedValue.Trim() == "" && ddlLvSchm.SelectedValue.Trim() == "")
				flagOK = adpLeave.OpenTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), ref dtbl, 3);
			else
				flagOK = adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue.Trim(), ddlLvSchm.SelectedValue.Trim(), ddlLvCode.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim(), ref dtbl, 1);

			if (!flagOK)
			{
				ErrMsg = DbConn.ErrMsg;
				CloseDB(); return;
			}

			#region Bind Data

			if (dtbl.Rows.Count > 0)
			{
				DataRow dr = dtbl.Rows[0];

				wdcStartDate.Value = dr["START_DATE"].ToString().Trim();
				wdcEndDate.Value = dr["END_DATE"].ToString().Trim();

				// Setting SelectedValue to a value that is not in the list throws, so each stored
				// code falls back to the empty value.
				try { ddlProrateEnt.SelectedValue = dr["PRORATE_METHOD"].ToString().Trim(); }
				catch { ddlProrateEnt.SelectedValue = ""; }

				try { ddlCurLv.SelectedValue = dr["CURRENT_METHOD"].ToString().Trim(); }
				catch { ddlCurLv.SelectedValue = ""; }

				// The cut-off is read from CUT_OFF_DATE or CUT_OFF_QUERY according to whichever
				// control the layout step made visible.
				if (txtLvCutOffDay.Visible)
					txtLvCutOffDay.Text = dr["CUT_OFF_DATE"].ToString().Trim();
				else if (ddlCutOff.Visible)
				{
					try { ddlCutOff.SelectedValue = dr["CUT_OFF_QUERY"].ToString().Trim(); }
					catch { ddlCutOff.SelectedValue = ""; }
				}

				try { ddlEntBy.SelectedValue = dr["CATEGORY"].ToString().Trim(); }
				catch { ddlEntBy.SelectedValue = ""; }

				try { ddlSatFull.SelectedValue = dr["ALTERNATE"].ToString().Trim(); }
				catch { ddlSatFull.SelectedValue = ""; }

				try { ddlLvBFMethod.SelectedValue = dr["LEAVE_ENTITLEMENT"].ToString().Trim(); }
				catch { ddlLvBFMethod.SelectedValue = ""; }

				try { ddlProSickLv.SelectedValue = dr["METHOD_C_A"].ToString().Trim(); }
				catch { ddlProSickLv.SelectedValue = ""; }
			}
			else	// Clear the display.
			{
				ddlProrateEnt.SelectedValue = "";
				ddlCurLv.SelectedValue = "";
				ddlEntBy.SelectedValue = "";
				ddlSatFull.SelectedValue = "";
				ddlLvBFMethod.SelectedValue = "";
				ddlProSickLv.SelectedValue = "";
				ddlCutOff.SelectedValue = "";
				txtLvCutOffDay.Text = "";
				// Null dates make ValidateDataItem stop a save until both dates are picked again.
				wdcStartDate.Value = null;
				wdcEndDate.Value = null;

			}
			// Runs after the prorate value is loaded, because the B/F method's enabled state is
			// derived from it.
			EnDisable();
			#endregion 
		}

		protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same caption rule as Page_Load, kept in step with the new period before rebinding.
			btnCopySettings.Text = "Copy all settings from " + Convert.ToString(ddlPeriod.SelectedValue.ToInt() - 1) + " year";
			OpenDB();
			BindData();
			CloseDB();
		}

		protected void btnSave_Click(object sender, EventArgs e)
		{
			// Restores the server-side state of the button that the client script disabled before
			// posting back.
			btnSave.Enabled = true;
			btnSave.Text = "Save";
			OpenDB();

			#region Validate Data
			// A failed check leaves its message in ErrMsg and stops before anything is written.
			if (!ValidateDataItem()) { btnSave.Focus(); CloseDB(); return; }

			if (!AddDataItem()) { CloseDB(); return; }

			string msg = "Data saved.";

			// Recalculation runs only after the settings are stored, so it reads the new values.
			if (chkRecalculate.Checked)
			{
				// A new filter that uses LeaveScheme in place of lblLeaveScheme scopes the
				// employee and leave-code tables to the current company and scheme.
				objLeaveClass = new LeaveClass() { Company = ddlCompany.SelectedValue, LeaveScheme = ddlLvSchm.SelectedValue };

				DataTable dtEmp = new DataTable();
				if (!this.adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dtEmp)) { ErrMsg = adpLeave.ErrMsg; CloseDB(); return; }
				DataTable dtLvCode = new DataTable();
				if (!this.adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref dtLvCode)) { ErrMsg = adpLeave.ErrMsg; CloseDB(); return; }

				foreach (DataRow rwEmp in dtEmp.Rows)
				{
					// Every employee is tried with every leave code; for example, 3 employees and
					// 4 codes give up to 12 recalculations and 12 log rows.
					foreach (DataRow rwLvC in dtLvCode.Rows)
					{
						// Skips codes that do not apply to this employee's own company and leave
						// scheme.
						if (!this.adpLeave.IsValidLvCode(ref DbConn, rwLvC["CODE"].ToTrim(),
							rwEmp["COMPANY_CODE"].ToTrim(), rwEmp["LEAVE_SCHEME"].ToTrim()))
							continue;

						string ErrorMsg = "Success";
						// Cleared before each call so the logged ERRORMSG holds only this
						// recalculation's error.
						adpLeave.ErrMsg = "";
						if (!this.adpLeave.LeaveRecalculation(ref DbConn, rwEmp["EMP_NO"].ToTrim(), rwLvC["CODE"].ToTrim(), ddlPeriod.SelectedValue, null)) ErrorMsg = "Failed";
						string sqlLog = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,THEACTION,TRANS,ERRORMSG,IP) values ('eLeave','" + ErrorMsg + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + SqlText(rwEmp["EMP_NO"].ToTrim()) + "','" + SqlText(rwLvC["CODE"].ToTrim()) + "','" + SqlText(LoginSession.Year) + "','Administration','" + SqlText(adpLeave.ErrMsg) + "','" + SqlText(Request.ServerVariables["REMOTE_ADDR"]) + "')";
						// A failed log insert is skipped and does not stop the remaining
						// recalculations.
						if (!DbConn.ExecuteNonQuery(sqlLog, false)) { continue; }
					}
				}
				msg = "Data saved & recalculation done.";
			}

			// Rebinds to show what is now stored; ErrMsg is the page's message channel, so success
			// text goes there as well.
			BindData(); CloseDB();
			ErrMsg = msg;
			#endregion Validate Data

		}

		protected void btnDelete_Click(object sender, EventArgs e)
		{
			OpenDB();

			// On failure DeleteData leaves the database error in ErrMsg; otherwise the rebind
			// finds no row and clears the form.
			if (!DeleteData()) { CloseDB(); return; }

			BindData();
			CloseDB();
		}

		protected void btnCopy_Click(object sender, EventArgs e)
		{
			// Copies the period's default settings that SetHiddenValue stored during the last
			// BindData; nothing is saved until Save is clicked.
			wdcStartDate.Value = hidDate1.Value;
			wdcEndDate.Value = hidDate2.Value;
			ddlProrateEnt.SelectedValue = hidProrateEnt.Value;
			ddlCurLv.SelectedValue = hidCurLv.Value;
			if (txtLvCutOffDay.Visible)
				txtLvCutOffDay.Text = hidLvCutOffDay.Value;
			else if (ddlCutOff.Visible)
			{
				try
				{
					ddlCutOff.SelectedValue = hidLvCutOffDay.Value;
				}
				catch
				{
					ddlCutOff.SelectedValue = "";
				}
			}
			ddlEntBy.SelectedValue = hidEntBy.Value;
			ddlSatFull.SelectedValue = hidSatFull.Value;
			ddlLvBFMethod.SelectedValue = hidLvBFMethod.Value;

			try
			{
				// The default layout offers S, N and H while the scoped layout offers Y and N, so
				// a default value missing from the current list falls back to "N".
				ddlProSickLv.SelectedValue = hidProSickLv.Value;
			}
			catch
			{
				ddlProSickLv.SelectedValue = "N";
			}

			MsgBox.MsgPrompt(this, "Please click on Save button to save all the changes.");
		}

		protected void btnCopySettings_Click(object sender, EventArgs e)
		{
			// Replaces the company and scheme rows of the selected period with those of the year
			// before, moving their dates forward one year.
			LeaveSetAdapter adp = new LeaveSetAdapter();
			LeaveSetAdapter.Parameter param = new LeaveSetAdapter.Parameter();
			DataTable dtbl = new DataTable();
			param.Field = LeaveSetAdapter.Field.ALL;
			param.Query.Period = ddlPeriod.SelectedValue;
			// "NULL" for company and scheme reads the period's default row, whose dates are used
			// when a copied row has none.
			param.Query.CompanyCode = "NULL";
			param.Query.LeaveScheme = "NULL";
			if (!adp.Open(ref dtbl, param))
			{
				ErrMsg = adp.ErrMsg;
				return;
			}

			string firstStart = "";
			string firstEnd = "";
			if (dtbl.Rows.Count > 0)
			{
				firstStart = dtbl.Rows[0]["START_DATE"].ToString().Trim();
				firstEnd = dtbl.Rows[0]["END_DATE"].ToString().Trim();
			}

			param = null;
			dtbl.Clear(); dtbl.Dispose();

			int lastPeriod = 0;
			// A non-integer period leaves lastPeriod at 0, so rows for period "0" are read.
			if (ddlPeriod.SelectedValue.IsInteger())
				lastPeriod = ddlPeriod.SelectedValue.ToInt() - 1;
			param = new LeaveSetAdapter.Parameter();
			param.Query.Period = lastPeriod.ToString();
			// "NOTNULL" limits both the read and the later delete to rows that have a company or
			// scheme, which leaves the default row untouched.
			param.Query.CompSchem = "NOTNULL";

			if (!adp.Open(ref dtbl, param))
			{
				ErrMsg = adp.ErrMsg;
				return;
			}

			// Nothing is deleted unless the previous year has rows to copy.
			if (dtbl.Rows.Count > 0)
			{
				param = null;
				param = new LeaveSetAdapter.Parameter();
				param.Query.Period = ddlPeriod.SelectedValue;
				param.Query.CompSchem = "NOTNULL";

				if (!adp.Delete(param))
				{
					ErrMsg = adp.ErrMsg;
					return;
				}

				foreach (DataRow dr in dtbl.Rows)
				{
					param = null;
					param = new LeaveSetAdapter.Parameter();
					param.Query.Period = ddlPeriod.SelectedValue;
					param.Query.StartDate = firstStart;
					param.Query.EndDate = firstEnd;

					// A DBNull column converts to "", so IsNullOrEmpty leaves the field unset; a
					// value of only spaces is sent as the "NULL" token.
					if (!string.IsNullOrEmpty(dr["LEAVE_SCHEME"].ToString()))
					{
						if (dr["LEAVE_SCHEME"].ToString().Trim() != "")
							param.Query.LeaveScheme = dr["LEAVE_SCHEME"].ToString().Trim();
						else
							param.Query.LeaveScheme = "NULL";
					}

					if (!string.IsNullOrEmpty(dr["COMPANY_CODE"].ToString()))
					{
						if (dr["COMPANY_CODE"].ToString().Trim() != "")
							param.Query.CompanyCode = dr["COMPANY_CODE"].ToString().Trim();
						else
							param.Query.CompanyCode = "NULL";
					}

					if (!string.IsNullOrEmpty(dr["LEAVE_CODE"].ToString()))
					{
						if (dr["LEAVE_CODE"].ToString().Trim() != "")
							param.Query.LeaveCode = dr["LEAVE_CODE"].ToString().Trim();
						else
							param.Query.LeaveCode = "NULL";
					}

					// Dates that parse are moved forward one year; other rows keep the default
					// row's dates set just above.
					if (dr["START_DATE"].IsDateTime())
					{
						param.Query.StartDate = dr["START_DATE"].ToDateTime().AddYears(1).ToString("yyyy-MM-dd");
					}

					if (dr["END_DATE"].IsDateTime())
					{
						param.Query.EndDate = dr["END_DATE"].ToDateTime().AddYears(1).ToString("yyyy-MM-dd");
					}

					if (!string.IsNullOrEmpty(dr["METHOD_C_A"].ToString()))
						param.Query.MethodCA = dr["METHOD_C_A"].ToString().Trim();

					if (!string.IsNullOrEmpty(dr["LEAVE_ENTITLEMENT"].ToString()))
						param.Query.LeaveEnt = dr["LEAVE_ENTITLEMENT"].ToString().Trim();

					if (!string.IsNullOrEmpty(dr["PRORATE_METHOD"].ToString()))
						param.Query.ProrateMethod = dr["PRORATE_METHOD"].ToString().Trim();

					if (!string.IsNullOrEmpty(dr["CURRENT_METHOD"].ToString()))
						param.Query.CurrentMethod = dr["CURRENT_METHOD"].ToString().Trim();

					if (!string.IsNullOrEmpty(dr["CATEGORY"].ToString()))
						param.Query.Category = dr["CATEGORY"].ToString().Trim();

					if (!string.IsNullOrEmpty(dr["ALTERNATE"].ToString()))
						param.Query.Alternate = dr["ALTERNATE"].ToString().Trim();

					if (dr["CUT_OFF_DATE"].IsInteger())
						param.Query.CutOffDate = dr["CUT_OFF_DATE"].ToInt();

					// CUT_OFF_QUERY is copied as text, since the form handles it as the text of a
					// drop-down item.
					if (!string.IsNullOrEmpty(dr["CUT_OFF_QUERY"].ToString()))
						param.Query.CutOffQuery = dr["CUT_OFF_QUERY"].ToString().Trim();

					if (dr["INIT_CF"].IsInteger())
						param.Query.InitCF = dr["INIT_CF"].ToInt();
					if (dr["INIT_ADJU"].IsInteger())
						param.Query.InitAdju = dr["INIT_ADJU"].ToInt();
					if (dr["INIT_DAY"].IsInteger())
						param.Query.InitDay = dr["INIT_DAY"].ToInt();
					if (dr["INIT_ROUND"].IsInteger())
						param.Query.InitRound = dr["INIT_ROUND"].ToInt();

					if (!adp.Insert(param))
					{
						ErrMsg = adp.ErrMsg;
						return;
					}
				}

				// The insert path uses the adapter's own connection, so DbConn is opened only to
				// rebind the form.
				OpenDB();
				BindData();
				CloseDB();

				ErrMsg = "Data is successfully saved.";
			}
			else ErrMsg = "Failed. No settings in " + Convert.ToString(ddlPeriod.SelectedValue.ToInt() - 1) + " year.";

			dtbl.Clear(); dtbl.Dispose();
		}

		#region event
		// ddlCompany, ddlLvSchm, ddlLvCode.
		protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
		{
			OpenDB();

			// The scheme list depends on the company, so it is rebuilt first; the leave codes
			// below depend on both.
			BindLeaveScheme();	// & Bind Leave Scheme

			#region Bind each leave code
			objLeaveClass.Company = ddlCompany.SelectedValue;
			objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
			objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;

			ddlLvCode.Items.Clear();
			if (!this.adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
			{
				this.ErrMsg = this.adpLeave.ErrMsg; CloseDB(); return;
			}
			#endregion bind each leave code

			// The sick-leave choices differ between the default and scoped layouts, so they are
			// rebuilt before BindData selects the stored value.
			bindDdlProSickLv();
			BindData();
			CloseDB();
		}

		protected void ddlLvSchm_SelectedIndexChanged(object sender, EventArgs e)
		{
			OpenDB();

			#region Bind each leave code
			objLeaveClass.Company = ddlCompany.SelectedValue;
			objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
			objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;

			ddlLvCode.Items.Clear();
			if (!this.adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
			{
				this.ErrMsg = this.adpLeave.ErrMsg; CloseDB(); return;
			}
			#endregion bind each leave code

			// The scheme choice can switch between the default and scoped layouts, so the
			// sick-leave choices are rebuilt here too.
			bindDdlProSickLv();
			BindData();
			CloseDB();
		}

		protected void ddlLvCode_SelectedIndexChanged(object sender, EventArgs e)
		{
			OpenDB();
			BindData();
			CloseDB();
		}
		#endregion event

		#region function

		/// <summary>
		/// Rebuilds the schemes for the selected company, headed by an empty "&lt;default&gt;"
		/// entry that is selected afterwards.
		/// </summary>
		private void BindLeaveScheme()
		{
			if (ddlLvSchm.Visible)
			{
				ddlLvSchm.Items.Clear();
				ListItem lstItem = new ListItem();
				lstItem.Value = "";
				lstItem.Text = "<default>";
				ddlLvSchm.Items.Add(lstItem);

				if (ddlLvSchm.Enabled == true)
				{
					if (!adpLeave.BindDataDDLEntpGrp2(ref DbConn, ddlCompany.SelectedValue.Trim(), ref ddlLvSchm))
					{
						ErrMsg = adpLeave.ErrMsg; CloseDB(); return;
					}
					ddlLvSchm.SelectedValue = "";
				}
			}
		}

		/// <summary>
		/// purpose : Set hidden values to fill in boxes
		/// return  : true if success
		/// </summary>
		/// <returns></returns>
		private bool SetHiddenValue()
		{
			// Check exist record in DB
			DataTable dtbl = new DataTable();
			// Always reads the period's default row, whichever company or scheme is selected, so
			// btnCopy copies the default values into any row.
			bool flagOK = adpLeave.OpenTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), ref dtbl, 3);
			if (!flagOK) return false;

			// Save actual data into hidden value
			if (dtbl.Rows.Count > 0)
			{
				DataRow dr = dtbl.Rows[0];

				hidDate1.Value = dr["START_DATE"].ToString().Trim();
				hidDate2.Value = dr["END_DATE"].ToString().Trim();
				hidProrateEnt.Value = dr["PRORATE_METHOD"].ToString().Trim();
				hidCurLv.Value = dr["CURRENT_METHOD"].ToString().Trim();
				hidEntBy.Value = dr["CATEGORY"].ToString().Trim();
				hidSatFull.Value = dr["ALTERNATE"].ToString().Trim();
				hidLvBFMethod.Value = dr["LEAVE_ENTITLEMENT"].ToString().Trim();
				hidProSickLv.Value = dr["METHOD_C_A"].ToString().Trim();

				try
				{
					// Stores whichever cut-off column matches the visible control, so btnCopy
					// writes it back into that same control.
					if (txtLvCutOffDay.Visible)
						hidLvCutOffDay.Value = dr["CUT_OFF_DATE"].ToString().Trim();
					else if (ddlCutOff.Visible)
						hidLvCutOffDay.Value = dr["CUT_OFF_QUERY"].ToString().Trim();
				}
				catch
				{
					hidLvCutOffDay.Value = "";
				}
			}
			return true;
		}

		/// <summary>
		/// purpose : Validate the control data
		/// return  : true if correct
		/// </summary>
		/// <returns></returns>
		private bool ValidateDataItem()
		{
			#region Validate Data
			// Checks run in order and only the first failure sets ErrMsg; cut-off and B/F checks
			// apply only to visible or enabled controls.
			if (wdcStartDate.Value == null)
				ErrMsg = "Please select start date.";

			else if (wdcEndDate.Value == null)
				ErrMsg = "Please select end date.";

			else if (ddlProrateEnt.SelectedValue.Trim() == "")
				ErrMsg = "Please select Prorate Entitlement.";

			else if (ddlCurLv.SelectedValue.Trim() == "")
				ErrMsg = "Please select Current Leave.";

			else if (txtLvCutOffDay.Visible && txtLvCutOffDay.Enabled && txtLvCutOffDay.Text.Trim() == "")
				ErrMsg = "Please input Leave Cut Off Day. ( numeric )";

			else if (txtLvCutOffDay.Visible && txtLvCutOffDay.Enabled && !(txtLvCutOffDay.Text.IsDouble()))
				ErrMsg = "Leave Cut Off Day must be numeric.";

			else if (ddlCutOff.Visible && ddlCutOff.Enabled && ddlCutOff.SelectedValue.Trim() == "")
				ErrMsg = "Please select Leave Cut Off Day.";

			else if (ddlSatFull.SelectedValue.Trim() == "")
				ErrMsg = "Please select Saturday as Full day.";

			else if (ddlLvBFMethod.Enabled && ddlLvBFMethod.SelectedValue.Trim() == "")
				ErrMsg = "Please select B/F method.";

			else if (ddlProSickLv.SelectedValue.Trim() == "")
				ErrMsg = "Please select Prorate Sick Leave.";

			else return true;
			#endregion Validate Data

			return false;
		}

		/// <summary>
		/// purpose : Delete the table
		/// return  : true if success
		/// </summary>
		/// <returns></returns>
		private bool DeleteData()
		{
			bool flagOK;
			string sql = "";
			// The default key matches blank or NULL company, scheme and leave code; a scoped key
			// matches the three selected values exactly.
			if (ddlCompany.SelectedValue.Trim() == ""
				&& ddlLvSchm.SelectedValue.Trim() == "")
				sql = "DELETE FROM LEAVESET WHERE PERIOD = '" + SqlText(ddlPeriod.SelectedValue.Trim()) + "' "
					+ "AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) "
					+ "AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) and (LEAVE_CODE='' OR LEAVE_CODE IS NULL)";
			else sql = "DELETE FROM LEAVESET WHERE PERIOD = '" + SqlText(ddlPeriod.SelectedValue.Trim()) + "' "
				+ "AND COMPANY_CODE='" + SqlText(ddlCompany.SelectedValue.Trim())
				+ "' AND LEAVE_SCHEME='" + SqlText(ddlLvSchm.SelectedValue.Trim())
				+ "' AND LEAVE_CODE = '" + SqlText(ddlLvCode.SelectedValue.Trim()) + "'";

			// Removes every row that matches the key, not just the one on display.
			flagOK = DbConn.ExecuteNonQuery(sql, false);
			if (!flagOK)
			{
				ErrMsg = DbConn.ErrMsg; return false;
			}
			return true;
		}

		/// <summary>
		/// purpose : Insert or Update the form data into the table
		/// return  : true if success
		/// </summary>
		/// <returns></returns>
		private bool AddDataItem()
		{
			DataTable dtbl = new DataTable();
			bool flagOK;
			string sql = "";
			// Looks up the row with the same key as DeleteData to decide between update and
			// insert.
			if (ddlCompany.SelectedValue.Trim() == ""
				&& ddlLvSchm.SelectedValue.Trim() == "")
				sql = "SELECT * FROM LEAVESET WHERE PERIOD = '" + SqlText(ddlPeriod.SelectedValue.Trim()) + "' "
					+ "AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) "
					+ "AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) and (LEAVE_CODE='' OR LEAVE_CODE IS NULL)";
			else sql = "SELECT * FROM LEAVESET WHERE PERIOD = '" + SqlText(ddlPeriod.SelectedValue.Trim()) + "' "
				+ "AND COMPANY_CODE='" + SqlText(ddlCompany.SelectedValue.Trim())
				+ "' AND LEAVE_SCHEME='" + SqlText(ddlLvSchm.SelectedValue.Trim())
				+ "' AND LEAVE_CODE = '" + SqlText(ddlLvCode.SelectedValue.Trim()) + "'";

			flagOK = DbConn.OpenTable(sql, ref dtbl);
			if (!flagOK)
			{
				ErrMsg = DbConn.ErrMsg; return false;
			}

			string cutOff = "";
			// The cut-off comes from the visible control; if neither is visible, "" is stored.
			if (txtLvCutOffDay.Visible) cutOff = txtLvCutOffDay.Text.Trim();
			else if (ddlCutOff.Visible) cutOff = ddlCutOff.SelectedValue;

			if (dtbl.Rows.Count > 0)
			{
				// Modes 1 and 2 split the default row by enterprise level, matching BindData's
				// text-box and list layouts; scoped rows use the keyed overload.
				if (ddlCompany.SelectedValue.Trim() == ""
				&& ddlLvSchm.SelectedValue.Trim() == ""
				&& (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0"))
				{
					flagOK = adpLeave.UpdateTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(),
						DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
						DateUtil.GetAdsDate(wdcEndDate.Value.ToString()), ddlProSickLv.SelectedValue.Trim(),
						cutOff, ddlLvBFMethod.SelectedValue.Trim(),
						ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(),
						ddlEntBy.SelectedValue.Trim(),
						ddlSatFull.SelectedValue.Trim(), 1);
				}
				else if (ddlCompany.SelectedValue.Trim() == ""
					&& ddlLvSchm.SelectedValue.Trim() == "")
				{
					flagOK = adpLeave.UpdateTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(),
						DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
						DateUtil.GetAdsDate(wdcEndDate.Value.ToString()), ddlProSickLv.SelectedValue.Trim(),
						cutOff, ddlLvBFMethod.SelectedValue.Trim(),
						ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(),
						ddlEntBy.SelectedValue.Trim(),
						ddlSatFull.SelectedValue.Trim(), 2);
				}
				else
					flagOK = adpLeave.UpdateTableLeaveSet(ref DbConn,
						ddlCompany.SelectedValue.Trim(), ddlLvSchm.SelectedValue.Trim(),
						ddlLvCode.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim(),
						DateUtil.GetAdsDate(wdcStartDate.Value.ToString().Trim()),
						DateUtil.GetAdsDate(wdcEndDate.Value.ToString().Trim()),
						ddlProSickLv.SelectedValue.Trim(), cutOff,
						ddlLvBFMethod.SelectedValue.Trim(),
						ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(),
						ddlEntBy.SelectedValue.Trim(),
						ddlSatFull.SelectedValue.Trim(), 1);

				if (!flagOK)
				{
					ErrMsg = adpLeave.ErrMsg;
					return false;
				}
			}
			else
			{
				// Same three cases as the update branch, for a key with no stored row.
				if (ddlCompany.SelectedValue.Trim() == ""
				&& ddlLvSchm.SelectedValue.Trim() == ""
				&& (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0"))
				{
					flagOK = adpLeave.InsertTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(),
						DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
						DateUtil.GetAdsDate(wdcEndDate.Value.ToString()), ddlProSickLv.SelectedValue.Trim(),
						cutOff, ddlLvBFMethod.SelectedValue.Trim(),
						ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(),
						ddlEntBy.SelectedValue.Trim(),
						ddlSatFull.SelectedValue.Trim(), 1);
				}
				else if (ddlCompany.SelectedValue.Trim() == ""
					&& ddlLvSchm.SelectedValue.Trim() == "")
				{
					flagOK = adpLeave.InsertTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(),
						DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
						DateUtil.GetAdsDate(wdcEndDate.Value.ToString()), ddlProSickLv.SelectedValue.Trim(),
						cutOff, ddlLvBFMethod.SelectedValue.Trim(),
						ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(),
						ddlEntBy.SelectedValue.Trim(),
						ddlSatFull.SelectedValue.Trim(), 2);
				}
				else
					flagOK = adpLeave.InsertTableLeaveSet(ref DbConn,
						ddlCompany.SelectedValue.Trim(), ddlLvSchm.SelectedValue.Trim(),
						ddlLvCode.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim(),
						DateUtil.GetAdsDate(wdcStartDate.Value.ToString().Trim()),
						DateUtil.GetAdsDate(wdcEndDate.Value.ToString().Trim()),
						ddlProSickLv.SelectedValue.Trim(), cutOff,
						ddlLvBFMethod.SelectedValue.Trim(),
						ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(),
						ddlEntBy.SelectedValue.Trim(),
						ddlSatFull.SelectedValue.Trim(), 1);

				if (!flagOK)
				{
					ErrMsg = adpLeave.ErrMsg;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Enabled / Disabled Bf Method
		/// </summary>
		private void EnDisable()
		{
			// Prorate values A, B and Z enable the B/F method; any other value disables it, and
			// ValidateDataItem then skips the B/F check.
			if (ddlProrateEnt.SelectedValue == "A" ||
				ddlProrateEnt.SelectedValue == "B" ||
				ddlProrateEnt.SelectedValue == "Z")
			{
				ddlLvBFMethod.Enabled = true;
			}
			else
			{
				ddlLvBFMethod.Enabled = false;
			}
		}
		/// <summary>
		/// The default layout offers S, N and H; a chosen company or scheme offers Y and N; both
		/// lists start with an empty prompt that ValidateDataItem rejects.
		/// </summary>
		private void bindDdlProSickLv()
		{
			ddlProSickLv.Items.Clear();

			ListItem item1 = new ListItem();
			item1.Value = "";
			item1.Text = "- Please Select -";
			ddlProSickLv.Items.Add(item1);

			if (ddlLvSchm.SelectedValue.Trim() == ""
				&& ddlCompany.SelectedValue.Trim() == "")
			{
				ListItem item = new ListItem();
				item.Value = "S";
				item.Text = "Yes";
				ddlProSickLv.Items.Add(item);

				ListItem item2 = new ListItem();
				item2.Value = "N";
				item2.Text = "No";
				ddlProSickLv.Items.Add(item2);

				ListItem itemH = new ListItem();
				itemH.Value = "H";
				itemH.Text = "Pro-rate Sick & Hospitalisation";
				ddlProSickLv.Items.Add(itemH);
			}
			else
			{
				ListItem item = new ListItem();
				item.Value = "Y";
				item.Text = "Yes";
				ddlProSickLv.Items.Add(item);

				ListItem item2 = new ListItem();
				item2.Value = "N";
				item2.Text = "No";
				ddlProSickLv.Items.Add(item2);
			}
		}

		/// <summary>
		/// Escapes a value for use inside a quoted SQL string literal.
		/// </summary>
		private static string SqlText(string value)
		{
			// Doubles each single quote so the value stays inside its quoted literal, e.g. a'b
			// becomes a''b; null becomes "".
			return value == null ? "" : value.Replace("'", "''");
		}
		#endregion
	}
}
