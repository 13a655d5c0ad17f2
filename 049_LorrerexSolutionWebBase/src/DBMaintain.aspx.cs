/*
 * Lets an operator choose companies and application modules, load each module's DB script text
 * file into rows grouped by table, and run those groups against each company's database.
 * btnLoadScript_Click parses the files into _dtScript and binds them to dlDbScriptInfo, whose
 * items then carry the scripts across later postbacks. Running is either forced, looping over
 * every selected company and checked row in one request, or stepwise, where hidCompanyIndex,
 * hidCompanyNextIndex and hidRowIndex hold the position between postbacks and each row runs
 * through dlDbScriptInfo_ItemCommand. Each run writes a log file named from module, script file
 * time and company, and BindCheckBoxApplication compares those names to mark modules. After a
 * company is processed, DLL details from the bin folder can be saved as DLLInfo parameters.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base {
	public class BaseMaintainTable : System.Web.UI.Page {
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.ScriptManager ScritpManager1;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected System.Web.UI.WebControls.CheckBoxList chkblCompany;
		protected System.Web.UI.WebControls.Label lblEApplication;
		protected System.Web.UI.WebControls.CheckBoxList chkblApplication;
		protected System.Web.UI.WebControls.Button btnLoadScript;
		protected System.Web.UI.WebControls.Button btnRunScript;
		protected System.Web.UI.WebControls.Button btnForcePostBack;
		protected System.Web.UI.WebControls.Button btnLogout;
		protected System.Web.UI.WebControls.CheckBox chkIsPromptRun;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divTip;
		protected System.Web.UI.UpdatePanel upDbScriptInfo;
		protected System.Web.UI.HtmlControls.HtmlGenericControl dvProgressBar;
		protected System.Web.UI.HtmlControls.HtmlGenericControl dvProgress;
		/// <summary>
		/// The hidden fields from here to hidCompanyNextIndex hold the stepwise run position
		/// between postbacks: current row, last table and application run, current and next
		/// selected company index, and progress percent.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField hidRowIndex;
		protected System.Web.UI.WebControls.HiddenField hidTblName;
		protected System.Web.UI.WebControls.HiddenField hidAppName;
		protected System.Web.UI.WebControls.HiddenField hidCompanyIndex;
		protected System.Web.UI.WebControls.HiddenField hidProgressIndex;
		protected System.Web.UI.WebControls.HiddenField hidCompanyNextIndex;
		protected System.Web.UI.WebControls.Label lblDbScriptRunOn;
		protected System.Web.UI.WebControls.Label valSelectedCompany;
		protected System.Web.UI.WebControls.CustomValidator cvError;
		protected System.Web.UI.WebControls.DataList dlDbScriptInfo;
		protected System.Web.UI.WebControls.Button btnHidden;

		/// <summary>
		/// Holds the result of the last RunDbScripts call in the current request; it is not read
		/// back on later postbacks.
		/// </summary>
		private bool _result = false;
		/// <summary>
		/// Set by GetDllInfo when the bin folder is missing or listing it throws; a non-empty value
		/// makes the email step stop and show this text.
		/// </summary>
		private string _errMsg = "";
		#region For Page
		#region AppName For Case When
		/// <summary>
		/// Module names compared with the PARAM column of the enabled "System" parameters in
		/// GetDllInfo to choose which module DLL to keep.
		/// </summary>
		protected class AppNameList {
			/// <summary>
			/// Shared
			/// </summary>
			public const string Solution = "Solution";
			/// <summary>
			/// Leave
			/// </summary>
			public const string Leave = "Leave";
			/// <summary>
			/// PaySlip
			/// </summary>
			public const string PaySlip = "PaySlip";
			/// <summary>
			/// Attendance
			/// </summary>
			public const string Attendance = "Attendance";
			/// <summary>
			/// TimeSheet
			/// </summary>
			public const string TimeSheet = "TimeSheet";
			/// <summary>
			/// TimeClock
			/// </summary>
			public const string TimeClock = "TimeClock";
			/// <summary>
			/// Personal(Appraisal)
			/// </summary>
			public const string Appraisal = "Appraisal";
			/// <summary>
			/// Hris(Personal)
			/// </summary>
			public const string Hris = "Hris";
			/// <summary>
			/// Claim
			/// </summary>
			public const string Claim = "Claim";
			/// <summary>
			/// Training
			/// </summary>
			public const string Training = "Training";
			/// <summary>
			/// CasualLabor
			/// </summary>
			public const string CasualLabor = "CasualLabor";
			/// <summary>
			/// Recruit
			/// </summary>
			public const string Recurit = "Recurit";
			/// <summary>
			/// Flow
			/// </summary>
			public const string Flow = "Flow";
			/// <summary>
			/// Job
			/// </summary>
			public const string Job = "Job";
			/// <summary>
			/// MealTracking
			/// </summary>
			public const string MealTracking = "MealTracking";
			/// <summary>
			/// Transfer
			/// </summary>
			public const string Transfer = "Transfer";
			/// <summary>
			/// Uniform
			/// </summary>
			public const string Uniform = "Uniform";
		}
		#endregion

		#region DllName For Change Log
		/// <summary>
		/// DLL file names matched exactly against bin file names in GetDllInfo; DllPrefixForReplace
		/// is removed in UpdateDllInfo to form the parameter code, and without its trailing dot it
		/// filters the bin listing.
		/// </summary>
		protected class DllNameList {
			/// <summary>
			/// DllFilePrefix : Lorrerex.Solution.
			/// </summary>
			public const string DllPrefixForReplace = "Lorrerex.Solution.";
			/// <summary>
			/// Shared
			/// </summary>
			public const string Solution = "Lorrerex.Solution.Web.dll";
			/// <summary>
			/// Leave
			/// </summary>
			public const string Leave = "Lorrerex.Solution.Leave.Web.dll";
			/// <summary>
			/// PaySlip
			/// </summary>
			public const string PaySlip = "Lorrerex.Solution.PaySlip.Web.dll";
			/// <summary>
			/// TimeSheet
			/// </summary>
			public const string TimeSheet = "Lorrerex.Solution.TimeSheet.Web.dll";
			/// <summary>
			/// Attendance
			/// </summary>
			public const string Attendance = "Lorrerex.Solution.Attendance.Web.dll";
			/// <summary>
			/// TimeClock
			/// </summary>
			public const string TimeClock = "Lorrerex.Solution.TimeClock.Web.dll";
			/// <summary>
			/// Personal(Appraisal)
			/// </summary>
			public const string Appraisal = "Lorrerex.Solution.Appraisal.Web.dll";
			/// <summary>
			/// Hris(Personal)
			/// </summary>
			public const string Hris = "Lorrerex.Solution.HRIS.Web.dll";
			/// <summary>
			/// Claim
			/// </summary>
			public const string Claim = "Lorrerex.Solution.Claim.Web.dll";
			/// <summary>
			/// Training
			/// </summary>
			public const string Training = "Lorrerex.Solution.Training.Web.dll";
			/// <summary>
			/// CasualLabor
			/// </summary>
			public const string CasualLabor = "Lorrerex.Solution.CasualLabor.Web.dll";
			/// <summary>
			/// Recruit
			/// </summary>
			public const string Recurit = "Lorrerex.Solution.Recruit.Web.dll";
			/// <summary>
			/// Flow
			/// </summary>
			public const string Flow = "Lorrerex.Solution.Flow.Web.dll";
			/// <summary>
			/// Job
			/// </summary>
			public const string Job = "Lorrerex.Solution.Job.Web.dll";
			/// <summary>
			/// MealTracking
			/// </summary>
			public const string MealTracking = "Lorrerex.Solution.MealTracking.Web.dll";
			/// <summary>
			/// Transfer
			/// </summary>
			public const string Transfer = "Lorrerex.Solution.Transfer.Web.dll";
			/// <summary>
			/// Uniform
			/// </summary>
			public const string Uniform = "Lorrerex.Solution.Uniform.Web.dll";
		}
		#endregion

		#region Private Functions

		/// <summary>
		/// Prefix for the progress label, followed by "company.table ......".
		/// </summary>
		private const string InitialStatus = "Script is running on ";
		/// <summary>
		/// A field of the page instance, so it only holds rows during the load click that fills it;
		/// later handlers read scripts from the bound DataList items instead.
		/// </summary>
		private readonly DataTable _dtScript = new DataTable("dtScript");
		#endregion
		#endregion
		#region btnLoadScript_Click
		/// <summary>
		/// Registering the DataList lets command postbacks from its rows refresh only the update
		/// panels instead of the whole page.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
			ScritpManager1.RegisterAsyncPostBackControl(dlDbScriptInfo);

			#region Add DataColumn
			// Columns are added on every request because the table starts empty on each new page
			// instance; the Contains checks stop a second add from throwing.
			if(!_dtScript.Columns.Contains("IS_CHECK")) _dtScript.Columns.Add(new DataColumn("IS_CHECK"));
			if(!_dtScript.Columns.Contains("APP_NAME")) _dtScript.Columns.Add(new DataColumn("APP_NAME"));
			if(!_dtScript.Columns.Contains("TABLE_NAME")) _dtScript.Columns.Add(new DataColumn("TABLE_NAME"));
			if(!_dtScript.Columns.Contains("SCRIPT_FILE")) _dtScript.Columns.Add(new DataColumn("SCRIPT_FILE"));
			if(!_dtScript.Columns.Contains("ACTUAL_SCRIPT")) _dtScript.Columns.Add(new DataColumn("ACTUAL_SCRIPT"));
			if(!_dtScript.Columns.Contains("SCRIPT")) _dtScript.Columns.Add(new DataColumn("SCRIPT"));
			if(!_dtScript.Columns.Contains("STATUS")) _dtScript.Columns.Add(new DataColumn("STATUS"));
			if(!_dtScript.Columns.Contains("COMPANY")) _dtScript.Columns.Add(new DataColumn("COMPANY"));
			if(!_dtScript.Columns.Contains("MODIFIED_DATE")) _dtScript.Columns.Add(new DataColumn("MODIFIED_DATE"));
			#endregion

			// Company and module lists are bound only on the first request; afterwards their items
			// and selections come back from view state.
			if(!IsPostBack) {
				lblDbScriptRunOn.Visible = false;
				BindCheckBoxCompany();
				BindCheckBoxApplication();
			}
		}

		/// <summary>
		/// Resets the progress percent and re-enables running before the new script list is loaded.
		/// </summary>
		protected void btnLoadScript_Click(object sender, EventArgs e) {
			hidProgressIndex.Value = "0";
			btnRunScript.Enabled = true;
			lblDbScriptRunOn.Visible = true;
			lblDbScriptRunOn.Text = "DB scripts loaded.";

			// Check is valid load form
			if(!IsValidLoadDbScript()) {
				MsgBox.Prompt(this, "Please input at least one application.");
				return;
			}

			#region Get Option
			// ConnectionType picks the script file prefix: "ads_" for ADS or ADSOLEDB, "sql_" for
			// SQL, and no prefix for any other value.
			string actType = ConfigurationManager.AppSettings["ConnectionType"].ToString();
			string folder = "";
			if(actType == "ADS" || actType == "ADSOLEDB") {
				folder = "ads_";
			} else if(actType == "SQL") {
				folder = "sql_";
			}
			#endregion

			#region Clear Data In dtScript
			_dtScript.Rows.Clear();
			cvError.IsValid = true;
			#endregion

			#region Get DB Scripts By chkblApplication
			// Path example with SQL: module "Leave" reads "~/Leave/DBScripts/sql_table_Leave.txt",
			// "eSolution" reads "~/DBScripts/sql_table_main.txt" and "TimeSolution" reads
			// "~/DBScripts/sql_table_shared.txt".
			foreach(ListItem li in chkblApplication.Items) {
				if(!li.Selected) continue;

				#region Set FileName
				string txtFile = "DBScripts";
				if(li.Value == "eSolution") {
					txtFile = "~/" + txtFile + "/" + folder + "table_main.txt";
				} else if(li.Value == "TimeSolution") {
					txtFile = "~/" + txtFile + "/" + folder + "table_shared.txt";
				} else {
					txtFile = "~/" + li.Value + "/" + txtFile + "/" + folder + "table_" + li.Value + ".txt";
				}
				#endregion

				#region Decode Text1
				try {
					// Declare Variable
					string strTblName = "";

					// Read File
					StreamReader sr = new StreamReader(Server.MapPath(txtFile));
					int row = 0;
					string line = "";
					string strScript = "";
					// Lines are grouped into one row per run of consecutive statements on the same
					// table; blank lines are skipped.
					while((line = sr.ReadLine()) != null) {
						if(!string.IsNullOrEmpty(line)) {
							#region Add Script To dtScript
							string tblTemp = "";
							// Only lines mentioning ALTER TABLE, CREATE TABLE or CREATE INDEX are
							// kept, and any line mentioning DELETE FROM or DROP is skipped; the
							// test is upper-cased, but the IndexOf calls below match the exact
							// case.
							if(!line.ToUpper().Contains("DELETE FROM") && !line.ToUpper().Contains("DROP") &&
								(line.ToUpper().Contains("ALTER TABLE") || line.ToUpper().Contains("CREATE TABLE") || line.ToUpper().Contains("CREATE INDEX"))) {
								int idx = 0;
								int idx2 = 0;
								if(line.ToUpper().Contains("CREATE TABLE")) {
									// Example: "CREATE TABLE EMP(ID INT)" starts after "CREATE
									// TABLE " and stops at "(", giving "EMP".
									idx = line.IndexOf("CREATE TABLE ") + "CREATE TABLE ".Length;
									idx2 = line.IndexOf("(", idx, StringComparison.Ordinal);
									tblTemp = line.Substring(idx, idx2 - idx);
								} else if(line.ToUpper().Contains("ALTER TABLE")) {
									// Example: "ALTER TABLE EMP ADD COL1 INT" takes the text
									// between "ALTER TABLE " and the next space, giving "EMP".
									idx = line.IndexOf("ALTER TABLE ") + "ALTER TABLE ".Length;
									idx2 = line.IndexOf(" ", idx);
									tblTemp = line.Substring(idx, idx2 - idx);
								} else if(line.ToUpper().Contains("CREATE INDEX")) {
									// Example: "CREATE INDEX IX1 ON EMP (ID)" takes the text
									// between " ON " and " (", giving "EMP".
									idx = line.IndexOf(" ON ") + " ON ".Length;
									idx2 = line.IndexOf(" (", idx);
									tblTemp = line.Substring(idx, idx2 - idx);
								}

								// The "\r" separates statements; it is kept in ACTUAL_SCRIPT and
								// turned into an HTML break for the displayed SCRIPT.
								strScript = strScript + "\r";
								// The first table name found opens the first group.
								if(String.IsNullOrEmpty(strTblName) && !String.IsNullOrEmpty(tblTemp)) {
									strTblName = tblTemp;
								}


								if(strTblName == tblTemp) {
									strScript = strScript + line;
								}


								// A new table name closes the previous group as one row and starts
								// a new group with this line. Trace: lines A(EMP), B(EMP), C(DEPT)
								// give an EMP row with "\rA\rB\r", then C starts a DEPT group. A
								// table that appears again later gets a separate row.
								if(strTblName != tblTemp) {
									DataRow dr = _dtScript.NewRow();
									dr["IS_CHECK"] = "true";
									dr["APP_NAME"] = li.Value;
									dr["SCRIPT_FILE"] = txtFile;
									dr["ACTUAL_SCRIPT"] = strScript;
									dr["SCRIPT"] = strScript.Replace("\r", "</br>");
									dr["TABLE_NAME"] = strTblName;
									dr["STATUS"] = "";
									// The file's last write time goes into each row and later into
									// the log file name for each run.
									dr["MODIFIED_DATE"] = GetModifiedDate(Server.MapPath(txtFile));
									_dtScript.Rows.Add(dr);

									strScript = line;
									strTblName = tblTemp;
								}
							}
							#endregion

							row += 1;
						}
					}
					sr.Close();

					#region Bind Last Line
					// The last group never meets a different table name in the loop, so it is
					// added here.
					if(!String.IsNullOrEmpty(strScript)) {
						DataRow dr = _dtScript.NewRow();
						dr["IS_CHECK"] = "true";
						dr["APP_NAME"] = li.Value;
						dr["SCRIPT_FILE"] = txtFile;
						dr["ACTUAL_SCRIPT"] = strScript;
						dr["SCRIPT"] = strScript.Replace("\r", "</br>");
						dr["TABLE_NAME"] = strTblName;
						dr["STATUS"] = "";
						dr["MODIFIED_DATE"] = GetModifiedDate(Server.MapPath(txtFile));
						_dtScript.Rows.Add(dr);
					}
					#endregion
				} catch(Exception gEx) {
					valSelectedCompany.Text = gEx + " , FILE PATH: " + Server.MapPath(txtFile);
					lblDbScriptRunOn.Text = "";
					cvError.ErrorMessage = "DBScript file could not found. FILE PATH: " + Server.MapPath(txtFile);
					cvError.IsValid = false;
					break;
				}
				#endregion
			}
			#endregion

			#region Bind Data
			// Clearing the run position makes the next stepwise run start from the first selected
			// company and first checked row.
			hidTblName.Value = "";
			hidAppName.Value = "";
			hidRowIndex.Value = "";
			hidCompanyIndex.Value = "";
			hidCompanyNextIndex.Value = "";

			dlDbScriptInfo.DataSource = _dtScript;
			dlDbScriptInfo.DataBind();
			upDbScriptInfo.Update();
			#endregion
		}
		#endregion

		#region btnRunScript_Click
		/// <summary>
		/// OnClick Event of btnRunScript
		/// </summary>
		protected void btnRunScript_Click(object sender, EventArgs e) {
			// The button stays disabled for the stepwise run; only the forced branch turns it back
			// on at the end.
			btnRunScript.Enabled = false;
			lblDbScriptRunOn.Visible = true;

			// Check is valid load form
			if(!IsValidRunDbScript()) {
				MsgBox.Prompt(this, "Please input at least one company and one application.");
				return;
			}

			#region Force Run Db Scripts
			// Forced mode runs every checked row for every selected company in one request, with
			// companies in the outer loop and rows in the inner loop.
			if(chkIsPromptRun.Checked) {
				bool isFailedBefore = false;
				foreach(ListItem liCompany in chkblCompany.Items) {
					if(liCompany.Selected == false) continue;
					// Each company gets its own handler built from a token with that company's
					// database password.
					CredentialToken credentialToken = GetCredentialTokenWithDbUser(liCompany.Value);
					DbMaintainHandler handler = new DbMaintainHandler(credentialToken);

					foreach(DataListItem item in dlDbScriptInfo.Items) {
						CheckBox chkSelect = (CheckBox)item.FindControl("chkSelect");
						if(chkSelect.Checked == false) continue;

						int hidCmpIndex = string.IsNullOrEmpty(hidCompanyIndex.Value) ? 0 : Convert.ToInt32(hidCompanyIndex.Value);
						
						Label lblStatus = (Label)item.FindControl("lblStatus");
						Label lblTblName = (Label)item.FindControl("lblTblName");
						Label lblAppName = (Label)item.FindControl("lblAppName");
						Label valActualScript = (Label)item.FindControl("valActualScript");
						UpdatePanel upRunStatus = (UpdatePanel)item.FindControl("upRunStatus");

						HiddenField hidModifiedDate = (HiddenField)item.FindControl("hidModifiedDate");

						#region Logfile Path
						string fileName = "[" + lblAppName.Text.Trim() + "]" + "[" + hidModifiedDate.Value.Trim() + "]" +
										  "[" + liCompany.Value.Trim() + "]" + ".txt";
						string strFilePath = Server.MapPath("~/Maintain/Log/Check/") + fileName;
						#endregion

						// Runs the raw script text kept in the row's hidden label for the trimmed
						// table name; on false the handler's ErrMsg describes the failure.
						_result = handler.RunDbScripts(valActualScript.Text, strFilePath, lblTblName.Text.Trim());
						if(_result) {
							lblStatus.Text += "[" + liCompany.Value + "]" + " " + "Success!";
						} else {
							isFailedBefore = true;
							// A literal backslash-n separates messages and is turned into an HTML
							// break below, so status text from several companies piles up in one
							// label.
							if(!String.IsNullOrEmpty(lblStatus.Text)) lblStatus.Text += "\\n";
							lblStatus.Text += "Error occurs.." + "[COMPANY-" + liCompany.Value + "] " + handler.ErrMsg;
						}

						lblStatus.Text = (lblStatus.Text.Replace("\\n", "</br>"));
					}
				}

				// Any failure across all companies and rows changes the final message to mention
				// unsuccessful tables.
				string strMsg = "Maintain scrips run completed{0}.";
				if(isFailedBefore) strMsg = string.Format(strMsg, " but some tables unable to run successfully");
				else strMsg = string.Format(strMsg, "");

				MsgBox.Prompt(this, strMsg); btnRunScript.Enabled = true; return;
			}
			#endregion


			#region Not Force Run Db Scripts
			// Stepwise mode: on the first click hidCompanyIndex is empty, so the index of the
			// first selected company is stored. Example: items A, B, C, D with B and D selected
			// give index 1.
			int cmpIndex = 0;
			if(hidCompanyIndex.Value.Trim() == "") {
				foreach(ListItem li in chkblCompany.Items) {
					if(li.Selected) {
						hidCompanyIndex.Value = cmpIndex.ToString(CultureInfo.InvariantCulture);
						valSelectedCompany.Text = li.Value;
						break;
					}
					cmpIndex++;
				}
			}

			cmpIndex = Convert.ToInt32(hidCompanyIndex.Value);
			bool hasCmpNextNumber = false;
			// Looks for the next selected company after the current one; in the example it stores
			// 3, and "-1" below means there is none left.
			for(int i = cmpIndex + 1; i < chkblCompany.Items.Count; i++) {
				if(chkblCompany.Items[i].Selected) {
					hasCmpNextNumber = true;
					hidCompanyNextIndex.Value = i.ToString(CultureInfo.InvariantCulture);
					break;
				}
			}

			if(hasCmpNextNumber == false) hidCompanyNextIndex.Value = "-1";

			// Only one company is handled per request; the loop breaks after the first selected
			// company at or after the stored index.
			for(int i = cmpIndex; i < chkblCompany.Items.Count; i++) {
				if(chkblCompany.Items[i].Selected) {
					valSelectedCompany.Text = chkblCompany.Items[i].Value;
					// A true result means a checked row was found, so the DLL info and email step
					// follows; otherwise the reset state and final status are shown.
					bool hasRowNextNumber = CallDbScriptToExecute(chkblCompany.Items[i].Value);
					if(hasRowNextNumber) {
						EmailToLorreRex(chkblCompany.Items[i].Value);
					} else upDbScriptInfo.Update();

					break;
				}
			}
			#endregion
		}
		#endregion

		#region btnLogout_Click
		/// <summary>
		/// OnClick Event of btnLogout
		/// </summary>
		protected void btnLogout_Click(object sender, EventArgs e) {
			Response.Redirect("~/SignIn.aspx");
		}
		#endregion

		#region dlDbScriptInfo_ItemCommand
		/// <summary>
		/// OnItemCommand Event Of dlDbScriptInfo
		/// </summary>
		public void dlDbScriptInfo_ItemCommand(object source, DataListCommandEventArgs e) {
			// Runs one row's script for the company at hidCompanyIndex, using index 0 when it is
			// empty, then moves the stored position on.
			if(e.CommandName == "RunScripts") {
				// Declare Variable
				int cmpIndex = string.IsNullOrEmpty(hidCompanyIndex.Value) ? 0 : Convert.ToInt32(hidCompanyIndex.Value);

				Label valActualScript = (Label)e.Item.FindControl("valActualScript");
				Label lblStatus = (Label)e.Item.FindControl("lblStatus");
				Label lblTblName = (Label)e.Item.FindControl("lblTblName");
				Label lblAppName = (Label)e.Item.FindControl("lblAppName");
				UpdatePanel upRunStatus = (UpdatePanel)e.Item.FindControl("upRunStatus");

				HiddenField hidModifiedDate = (HiddenField)e.Item.FindControl("hidModifiedDate");

				#region Run Scripts
				CredentialToken credentialToken = GetCredentialTokenWithDbUser(chkblCompany.Items[cmpIndex].Value);
				DbMaintainHandler handler = new DbMaintainHandler(credentialToken);

				#region Logfile Path
				string fileName = "[" + lblAppName.Text.Trim() + "]" + "[" + hidModifiedDate.Value.Trim() + "]" +
								  "[" + chkblCompany.Items[cmpIndex].Value.Trim() + "]" + ".txt";
				string strFilePath = Server.MapPath("~/Maintain/Log/Check/") + fileName;
				#endregion

				_result = handler.RunDbScripts(valActualScript.Text, strFilePath, lblTblName.Text.Trim());
				if(_result) {
					// Status text uses valSelectedCompany, which the run click sets to the company
					// being processed.
					lblStatus.Text += "[" + valSelectedCompany.Text + "]" + " " + "Success!";
				} else {
					if(!String.IsNullOrEmpty(lblStatus.Text)) lblStatus.Text += "\\n";
					lblStatus.Text += "Error occurs.." + "[COMPANY-" + valSelectedCompany.Text + "] " + handler.ErrMsg;
				}

				lblStatus.Text = (lblStatus.Text.Replace("\\n", "</br>"));
				#endregion

				hidTblName.Value = lblTblName.Text;
				hidAppName.Value = lblAppName.Text;

				#region Find Next Row
				// Finds the next checked row after this one; if none exists, iRow stays at
				// ItemIndex + 1 and the table name stays empty.
				string strTableName = "";
				int iRow = e.Item.ItemIndex + 1;
				for(int i = iRow; i < dlDbScriptInfo.Items.Count; i++) {
					Label lblTblName2 = (Label)dlDbScriptInfo.Items[i].FindControl("lblTblName");
					CheckBox chkSelect2 = (CheckBox)dlDbScriptInfo.Items[i].FindControl("chkSelect");
					if(chkSelect2.Checked) {
						strTableName = lblTblName2.Text;
						iRow = i;
						break;
					}
				}
				#endregion

				#region ProgressBar
				lblDbScriptRunOn.Text = InitialStatus + " " + valSelectedCompany.Text + "." + lblTblName.Text + " ......";

				// Moves to the next selected company for the same row while one remains; otherwise
				// moves to the next checked row and clears the company fields, so that row starts
				// again from the first selected company. Trace with companies at 1 and 3: the row
				// runs on 1 and the index becomes 3; once the next index is -1, hidRowIndex moves
				// on.
				if(string.IsNullOrEmpty(hidCompanyIndex.Value)==false && string.IsNullOrEmpty(hidCompanyNextIndex.Value) == false) {
					cmpIndex = Convert.ToInt32(hidCompanyIndex.Value);
					int cmpNextIndx = Convert.ToInt32(hidCompanyNextIndex.Value);
					if(cmpIndex < cmpNextIndx) {
						hidCompanyIndex.Value = cmpNextIndx.ToString(CultureInfo.InvariantCulture);
						lblDbScriptRunOn.Text = InitialStatus + " " + chkblCompany.Items[cmpNextIndx].Value + "." + lblTblName.Text + " ......";
						hidCompanyIndex.Value = hidCompanyNextIndex.Value;
					} else {
						hidRowIndex.Value = iRow.ToString(CultureInfo.InvariantCulture);
						lblDbScriptRunOn.Text = InitialStatus + " " + valSelectedCompany.Text + "." + strTableName + " ......";
						hidCompanyIndex.Value = "";
						hidCompanyNextIndex.Value = "";
					}
				}

				// Progress is row index over item count times 100, rounded: row 2 of 8 items gives
				// 25.
				if(string.IsNullOrEmpty(hidRowIndex.Value)) hidRowIndex.Value = "0";
				hidProgressIndex.Value = Math.Round((Extensions.ToDecimal(hidRowIndex.Value) / Extensions.ToDecimal(dlDbScriptInfo.Items.Count))*100, 0).ToString();

				upRunStatus.Update(); upDbScriptInfo.Update();
				#endregion
			} else if(e.CommandName == "ShowScripts") {
			}
		}
		#endregion

		/// <summary>
		/// On postback rebinding, every row checkbox and the header's select-all box come back
		/// checked.
		/// </summary>
		protected void dlDbScriptInfo_ItemDataBound(object sender, DataListItemEventArgs e) {
			if(IsPostBack) {
				CheckBox chkSelectAll = (CheckBox)e.Item.FindControl("chkSelectAll");
				CheckBox chkSelect = (CheckBox)e.Item.FindControl("chkSelect");
				if(chkSelectAll != null) chkSelectAll.Checked = true;
				else if(chkSelect != null) chkSelect.Checked = true;
			}

			// Each row's execute button is registered for async postback so its command refreshes
			// only the update panels.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
				Button btnExecute = (Button)e.Item.FindControl("btnExecute");
				ScritpManager1.RegisterAsyncPostBackControl(btnExecute);
			}
		}

		protected void btnExecute_Click(object sender, EventArgs e) {
		}

		#region Is Valid

		/// <summary>
		/// Is Valid For Load Db Script
		/// </summary>
		protected bool IsValidLoadDbScript() {
			// True when at least one module is selected; companies are not needed for loading.
			bool result = false;

			foreach(ListItem li in chkblApplication.Items) {
				if(li.Selected) { result = true; break; }
			}

			return result;
		}

		/// <summary>
		/// Is Valid For Execute Db Script
		/// </summary>
		protected bool IsValidRunDbScript() {
			// Running needs both at least one selected company and at least one selected module.
			bool result = false;
			bool isApplicationSelected = false;

			foreach(ListItem li in chkblCompany.Items) {
				if(li.Selected) { result = true; break; }
			}

			foreach(ListItem li in chkblApplication.Items) {
				if(li.Selected) { isApplicationSelected = true; break; }
			}

			return result && isApplicationSelected;
		}
		#endregion

		/// <summary>
		/// Builds a token for the company with a fixed database user and the password returned by
		/// BaseHandler.GetCorrectPassword, which is itself called with an empty token.
		/// </summary>
		public CredentialToken GetCredentialTokenWithDbUser(string company) {
			BaseHandler handler = new BaseHandler(new CredentialToken());
			string strPass = handler.GetCorrectPassword(company);
			CredentialToken ct = new CredentialToken {
				Company = company,
				DbUser = "AdsSys",
				DbPassword = strPass
			};
			return ct;
		}

		#region Execute Db Scripts File
		protected bool CallDbScriptToExecute(string sCompany) {
			bool hasNextRow = false;

			// First call for a run: only records the first checked row and shows its status,
			// without running it, and still returns true when one exists.
			if(hidRowIndex.Value.Trim() == "") {
				int row = 0;
				foreach(DataListItem item in dlDbScriptInfo.Items) {
					Label lblTblName = (Label)item.FindControl("lblTblName");
					CheckBox chkSelect = (CheckBox)item.FindControl("chkSelect");

					if(chkSelect.Checked) {
						hasNextRow = true;
						hidRowIndex.Value = row.ToString(CultureInfo.InvariantCulture);
						lblDbScriptRunOn.Text = InitialStatus + " " + valSelectedCompany.Text + "." + lblTblName.Text + " ......";
						upDbScriptInfo.Update();
						break;
					}
					row++;
				}
			} else {
				int row = Convert.ToInt32(hidRowIndex.Value);
				// Later calls scan from the stored row for a checked one and raise its execute
				// button's postback event in this request; a button command bubbles up to
				// dlDbScriptInfo_ItemCommand, which runs the script.
				for(int i = row; i < dlDbScriptInfo.Items.Count; i++) {
					CheckBox chkSelect = (CheckBox)dlDbScriptInfo.Items[i].FindControl("chkSelect");
					if(chkSelect.Checked) {
						hasNextRow = true;
						Button btnExecute = (Button)dlDbScriptInfo.Items[i].FindControl("btnExecute");
						IPostBackEventHandler ipbe = btnExecute;
						ipbe.RaisePostBackEvent(string.Empty);
						break;
					}
					// Unchecked rows are skipped by moving the stored row index past them.
					hidRowIndex.Value = (Convert.ToInt32(hidRowIndex.Value) + 1).ToString(CultureInfo.InvariantCulture);
				}
			}

			// With no checked row left, all run position fields are cleared so the next run starts
			// over.
			if(hasNextRow == false) {
				hidRowIndex.Value = "";
				hidTblName.Value = "";
				hidAppName.Value = "";
				hidCompanyIndex.Value = "";
				hidCompanyNextIndex.Value = "";
				lblDbScriptRunOn.Text = "DB scripts updated base on request.";
				upDbScriptInfo.Update();
			}

			return hasNextRow;
		}
		#endregion

		#region Get Modified Date
		/// <summary>
		/// Returns an empty string for a missing file, otherwise the last write time in the same
		/// "yyyyMMdd HHmmss" format used in log keys.
		/// </summary>
		private string GetModifiedDate(string fullFilePath) {
			FileInfo fi = new FileInfo(fullFilePath);

			if(!File.Exists(fullFilePath)) {
				return "";
			} else return fi.LastWriteTime.ToString("yyyyMMdd HHmmss");
		}
		#endregion

		/// <summary>
		/// Compares the stored DLLInfo parameters for the company with the DLLs in bin, and when
		/// CheckNeedEmail agrees, saves the new DLL details and sends the update mail; any
		/// exception is caught and the run status is left as it is.
		/// </summary>
		protected void EmailToLorreRex(string company) {
			try {
				ParamHandler handler = new ParamHandler(new CredentialToken { Company = company });
				ParamParam param = new ParamParam();
				param.Query.Category = "DLLInfo";
				DataTable dt = handler.Get(param);

				DataTable dtCurrentDllInfo = GetDllInfo("dtCurrentDllInfo", company);
				// A bin folder problem recorded in _errMsg is shown instead and ends the step.
				if(!String.IsNullOrEmpty(_errMsg)) { lblDbScriptRunOn.Text = _errMsg; return; }

				if(CheckNeedEmail(dt, dtCurrentDllInfo)) {
					if(UpdateDllInfo(company, dt, dtCurrentDllInfo)) {
						bool isSend = SendMailUpdateInfo(company, dtCurrentDllInfo);
						if(!isSend) {
							lblDbScriptRunOn.Text = "DBScripts updated as above status. Update email can not be send to Lorrerex. Error : " + _errMsg;
						}
					}
				}
			}
			catch {
			}
		}

		#region Bind
		/// <summary>
		/// Bind Data
		/// </summary>
		protected void BindCheckBoxCompany() {
			// In portal mode only the company from the query string is listed, and it is
			// preselected.
			if(!string.IsNullOrEmpty(Request.QueryString["company"]) && Request.QueryString["portal"] == "1") {
				chkblCompany.Items.Clear();
				chkblCompany.Items.Add(new ListItem(Request.QueryString["company"], Request.QueryString["company"]));
				chkblCompany.Items[0].Selected = true;
			} else {
				// Otherwise all companies are read with a root token, and each one is kept only if
				// a probe employee query for it returns a table without throwing.
				CompanyHandler handler = new CompanyHandler(new CredentialToken { IsRoot = true });
				CompanyEntity.Result result = handler.Get("", "");
				if(!result.Success) {
					MsgBox.Prompt(Page, result.ErrMsg);
				} else if(result.Companies.Count > 0) {
					foreach(CompanyEntity.Param param in result.Companies) {
						try {
							EmpHandler empHandler = new EmpHandler(new CredentialToken { Company = param.Code });
							EmpParam empParam = new EmpParam();
							empParam.Field = EmpParam.Fields.EMP_NO;
							empParam.Query.EmpNo = "NONE";
							DataTable dtEmp = empHandler.Get(empParam);
							if(dtEmp == null) continue;
						}
						catch {
							continue;
						}

						chkblCompany.Items.Add(new ListItem() { Value = param.Code, Text = param.Name });
					}
				}
			}
		}

		/// <summary>
		/// Bind Data
		/// </summary>
		protected void BindCheckBoxApplication() {
			// In portal mode the comma-separated "modules" list is added and preselected, then
			// TimeSolution and Hris are inserted first, also selected. Example: "Leave,Claim"
			// gives TimeSolution, Hris, Leave, Claim.
			if(!string.IsNullOrEmpty(Request.QueryString["modules"]) && Request.QueryString["portal"] == "1") {
				chkblApplication.Items.Clear();
				string[] strTmpArray = Request.QueryString["modules"].Split(',');
				int i = 0;
				foreach(string item in strTmpArray) {
					chkblApplication.Items.Add(new ListItem(item, item));
					chkblApplication.Items[i].Selected = true;
					i++;
				}
				chkblApplication.Items.Insert(0, new ListItem("TimeSolution", "TimeSolution"));
				chkblApplication.Items[0].Selected = true;
				chkblApplication.Items.Insert(1, new ListItem("Hris", "Hris"));
				chkblApplication.Items[1].Selected = true;
			} else if((ConfigurationManager.AppSettings["ModuleList"]) == null || string.IsNullOrEmpty(ConfigurationManager.AppSettings["ModuleList"].ToString(CultureInfo.InvariantCulture))) {
				MsgBox.Prompt(this, "Please defined ModuleList in web.config file.");
			} else {
				// ModuleList from configuration is split on semicolons, one checkbox per entry.
				string[] ary = ConfigurationManager.AppSettings["ModuleList"].ToString(CultureInfo.InvariantCulture).Split(';');

				bool isNeedCheck = false;
				Dictionary<string, string> dic = new Dictionary<string, string>();
				string actType = "";
				// With isneedcheck=1, the names of text files in the check log folder are loaded
				// so each module's current script file can be checked against them.
				if(!string.IsNullOrEmpty(Request.QueryString["isneedcheck"]) && Request.QueryString["isneedcheck"].ToString().Trim().Equals("1")) {
					isNeedCheck = true;
					string strLogPath = Server.MapPath("~/Maintain/Log/Check");
					AttachUtil attachUtil = new AttachUtil();
					dic = attachUtil.GetAllTxtFiles(strLogPath);

					#region Get Option
					string connectionType = ConfigUtil.Key("ConnectionType");
					switch(connectionType) {
						case "ADS":
						case "ADSOLEDB":
							actType = "ads_";
							break;
						case "SQL":
							actType = "sql_";
							break;
					}
					#endregion

					btnLogout.Visible = true;
					divTip.Visible = true;
				}

				foreach(string item in ary) {
					ListItem li = new ListItem(item, item);
					if(isNeedCheck) {
						string txtFile = "";
						if(item.ToUpper().Equals("TimeSolution".ToUpper()) || item.ToUpper().Equals("eSolution".ToUpper())) {
							txtFile = Server.MapPath("~/DBScripts/" + actType + "table_shared.txt");
						} else {
							txtFile = Server.MapPath("~/" + item + "/DBScripts/" + actType + "table_" + item + ".txt");
						}

						if(File.Exists(txtFile)) {
							FileInfo fi = new FileInfo(txtFile);
							string strModTime = fi.LastWriteTime.ToString("yyyyMMdd HHmmss");
							// The upper-cased key is "[module][file time][company]"; a module
							// whose key is missing from the log dictionary is shown in red, and a
							// missing script file leaves it unmarked.
							string strKey = ("[" + item + "]" + "[" + strModTime + "]" + "[" + Request.QueryString["company"].ToString().Trim() + "]").ToUpper();
							if(!dic.ContainsKey(strKey)) {
								li.Attributes.Add("style", "color:red");
							}
						}
					}
					chkblApplication.Items.Add(li);
				}
			}
		}
		#endregion

		#region Send Email to Lorrerex
		/// <summary>
		/// Builds the mail from SendP for an empty PItem: recipients, subject, view bag and a
		/// template path under the app's Template/Email folder with backslashes changed to slashes,
		/// then returns MailManager's send result.
		/// </summary>
		protected bool SendMailUpdateInfo(string companyCode, DataTable dtCurrentDllInfo) {
			string companyInfo = GetCompnayInfo(companyCode);

			SendP notify = new SendP(new CredentialToken { Company = companyCode });

			PItem pItem = new PItem();
			MailItem mailItem = new MailItem() { From = "postmaster@mailhost.example", To = notify.GetTo(pItem),
				Subject = notify.GetSubject(pItem),
				Template = string.Format("{0}/{1}", AppDomain.CurrentDomain.BaseDirectory + "Template/Email", notify.TemplateName).Replace("\\", "/"),
				ViewBag = notify.GetViewBag(pItem)
			};

			MailManager mailManager = new MailManager(new CredentialToken { Company = companyCode });
			bool result = mailManager.Send(mailItem);
			return result;
		}

		/// <summary>
		/// Joins company name, three address lines and postal code with commas from the first
		/// PayPara1 row for the current year; returns an empty string when there are no rows.
		/// </summary>
		protected string GetCompnayInfo(string company) {
			StringBuilder compInfo = new StringBuilder("");
			PayPara1Handler handler = new PayPara1Handler(new CredentialToken { Company = company });
			DataTable dt = handler.Get(DateTime.Today.Year.ToString());
			if(dt.Rows.Count > 0) {
				DataRow dr = dt.Rows[0];
				compInfo.Append(dr["COMPANY"].ToString().Trim());
				compInfo.Append(",");
				compInfo.Append(dr["CADDR1"].ToString().Trim());
				compInfo.Append(",");
				compInfo.Append(dr["CADDR2"].ToString().Trim());
				compInfo.Append(",");
				compInfo.Append(dr["CADDR3"].ToString().Trim());
				compInfo.Append(",");
				compInfo.Append(dr["CPOSTAL_CODE"].ToString().Trim());
			}
			return compInfo.ToString();
		}

		protected bool CheckNeedEmail(DataTable dtLastDllInfo, DataTable dtCurrentDllInfo) {
			return false;
		}

		/// <summary>
		/// Saves one DLLInfo parameter per current DLL, updating when a stored row has DESCR equal
		/// to the DLL file name and inserting otherwise. Always returns true.
		/// </summary>
		protected bool UpdateDllInfo(string company, DataTable dtLastDllInfo, DataTable dtCurrentDllInfo) {
			foreach(DataRow dr in dtCurrentDllInfo.Rows) {
				string strExpression = "DESCR='" + dr["DLL_NAME"].ToString().Trim() + "'";
				DataView dv = new DataView(dtLastDllInfo, strExpression, null, DataViewRowState.CurrentRows);
				DateTime dtModifyDate = Convert.ToDateTime(dr["MODIFY_DATE"]);
				// The code is the file name without DllPrefixForReplace and ".dll":
				// "<prefix>Leave.Web.dll" gives "Leave.Web", and the bare "<prefix>dll" maps to
				// AppNameList.Solution.
				string dllName = dr["DLL_NAME"].ToString().Trim().Replace(DllNameList.DllPrefixForReplace, "");
				if(dllName.ToUpper() == "DLL") { dllName = AppNameList.Solution; }
				else dllName = dllName.Substring(0, dllName.ToUpper().IndexOf(".DLL", StringComparison.Ordinal));
				ParamEntity ce = new ParamEntity() {
					Category = "DLLInfo", Code = dllName,
					Value1 = dtModifyDate.ToShortTimeString(),
					Value2 = dr["DLL_FULL_NAME"].ToString().Trim(),
					Value3 = dr["DLL_NAME"].ToString().Trim()
				};

				ParamHandler handler = new ParamHandler(new CredentialToken { Company = company });
				if(dv.Count > 0) {
					handler.Update(ce);
				} else {
					handler.Insert(ce, true);
				}
			}
			return true;
		}

		/// <summary>
		/// Lists bin DLLs whose names contain the solution prefix, then keeps only the core
		/// solution DLL plus the DLL of each module enabled in the "System" parameters with Value1
		/// "T".
		/// </summary>
		protected DataTable GetDllInfo(string tblName, string company) {
			DateTime dtToday = DateTime.Today;
			DataTable dtDll = new DataTable(tblName);
			dtDll.Columns.Add(new DataColumn("DLL_NAME"));
			dtDll.Columns.Add(new DataColumn("DLL_FULL_NAME"));
			dtDll.Columns.Add(new DataColumn("MODIFY_DATE"));
			try {

				var strSolutionDir = Server.MapPath("~/bin");
				var dirInfo = new DirectoryInfo(strSolutionDir);
				// A missing bin folder records _errMsg and returns the empty table before the
				// module filter runs.
				if(!dirInfo.Exists) {
					_errMsg = "Given directory can not found. " + strSolutionDir;
					return dtDll;
				}

				var filesInfo = dirInfo.GetFiles("*.dll", SearchOption.TopDirectoryOnly);
				for(var i = 0; i < filesInfo.Length; i++) {
					if(filesInfo[i].Name.ToUpper().Contains(DllNameList.DllPrefixForReplace.ToUpper().TrimEnd('.'))) {
						DataRow dr = dtDll.NewRow();
						dr["DLL_NAME"] = filesInfo[i].Name;
						dr["DLL_FULL_NAME"] = filesInfo[i].FullName;
						dr["MODIFY_DATE"] = filesInfo[i].LastWriteTime;
						dtDll.Rows.Add(dr);
					}
				}
			} catch(Exception ex) {
				_errMsg = ex.ToString();
			}

			#region Dll For Application
			ParamHandler paramHandler = new ParamHandler(new CredentialToken { Company = company });
			ParamParam modulePara = new ParamParam();
			modulePara.Query.Category = "System";
			modulePara.Query.Value1 = "T";
			DataTable dtApplication = paramHandler.Get(modulePara);
			#endregion

			// The copy keeps the full listing while dtDll is cleared and rebuilt, with the core
			// DLL first and then module DLLs in parameter order.
			DataTable dtTemp = dtDll.Copy();
			dtDll.Clear();


			string strExpression = "DLL_NAME='Lorrerex.Solution.dll'";
			DataView dv = new DataView(dtTemp, strExpression, null, DataViewRowState.CurrentRows);
			if(dv.Count > 0) {
				DataRow dr = dtDll.NewRow();
				dr["DLL_FULL_NAME"] = dv[0]["DLL_FULL_NAME"];
				dr["DLL_NAME"] = dv[0]["DLL_NAME"];
				dr["MODIFY_DATE"] = dv[0]["MODIFY_DATE"];
				dtDll.Rows.Add(dr);
			}


			foreach(DataRow dr2 in dtApplication.Rows) {
				string strDll = string.Empty;
				// A PARAM value missing from AppNameList leaves strDll empty, so no file matches
				// and nothing is added for it.
				switch(dr2["PARAM"].ToString().Trim()) {
					case AppNameList.Leave: strDll = DllNameList.Leave; break;
					case AppNameList.PaySlip: strDll = DllNameList.PaySlip; break;
					case AppNameList.Attendance: strDll = DllNameList.Attendance; break;
					case AppNameList.TimeClock: strDll = DllNameList.TimeClock; break;
					case AppNameList.Appraisal: strDll = DllNameList.Appraisal; break;
					case AppNameList.Hris: strDll = DllNameList.Hris; break;
					case AppNameList.Claim: strDll = DllNameList.Claim; break;
					case AppNameList.Training: strDll = DllNameList.Training; break;
					case AppNameList.CasualLabor: strDll = DllNameList.CasualLabor; break;
					case AppNameList.Recurit: strDll = DllNameList.Recurit; break;
					case AppNameList.Flow: strDll = DllNameList.Flow; break;
					case AppNameList.Job: strDll = DllNameList.Job; break;
					case AppNameList.MealTracking: strDll = DllNameList.MealTracking; break;
					case AppNameList.Transfer: strDll = DllNameList.Transfer; break;
					case AppNameList.Uniform: strDll = DllNameList.Uniform; break;
				}

				strExpression = "DLL_NAME='" + strDll + "'";
				dv = new DataView(dtTemp, strExpression, null, DataViewRowState.CurrentRows);
				if(dv.Count > 0) {
					DataRow dr = dtDll.NewRow();
					dr["DLL_FULL_NAME"] = dv[0]["DLL_FULL_NAME"];
					dr["DLL_NAME"] = dv[0]["DLL_NAME"];
					dr["MODIFY_DATE"] = dv[0]["MODIFY_DATE"];
					dtDll.Rows.Add(dr);
				}
			}
			return dtDll;
		}
		#endregion
	}
}
