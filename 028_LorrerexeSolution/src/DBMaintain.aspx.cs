/*
 * Runs a password-gated maintenance page that loads table-change scripts for the selected
 * applications and runs them against each selected company database, one step per postback.
 * Page_Load builds the script table's columns and, on first load, fills the company and
 * application check lists. btnLoadScript_Click turns each application's script file into one row
 * per table and binds them to dlDbScriptInfo. btnRunScript_Click, CallDBScriptToExecute and
 * dlDbScriptInfo_ItemCommand then run one checked row for one company per postback, and keep their
 * place in the hid* hidden fields. After a step that finds a row, EmailToLorreRex compares the
 * assembly dates in bin with those stored in E_SETUP0, saves any newer dates and mails a summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using AjaxControlToolkit;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution
{
    public partial class DBMaintain : System.Web.UI.Page
    {
        /// <summary>
        /// Writes rows to E_SETUP0 for UpdateDllInfo, which passes the shared AdsSysConn to it by
        /// ref.
        /// </summary>
        DataWriterAdapter adpWriter = new DataWriterAdapter();
        ParameterAdapter adpParam = new ParameterAdapter();

        /// <summary>
        /// The one connection that every helper shares. OpenDB creates it on first use and then
        /// reuses it for each company, so only one company database is open at a time. Helpers such
        /// as GetParamInfo, GetCompnayInfo and GetDllInfo assume it is already open.
        /// </summary>
        Lorrerex.DbUtil.DbConnect AdsSysConn = null;

        /// <summary>
        /// A result flag that many methods overwrite. CloseDB returns its current value when no
        /// connection exists, so that return value can come from an earlier, unrelated call.
        /// </summary>
        bool bResult = false;
        /// <summary>
        /// Error text shared by the helpers. GetParamInfo, GetDllInfo and GetCompnayInfo set it,
        /// while CheckNeedEmail and SendMailUpdateInfo add to it. EmailToLorreRex treats any
        /// non-empty value after GetDllInfo as a failure. Because the page object is created fresh
        /// for each request, it starts empty on every request.
        /// </summary>
        string sErrMsg = "";
        /// <summary>
        /// Prefix for the progress text in lblDbScriptRunOn, which is followed by "company.table
        /// ......".
        /// </summary>
        string sInitialStatus = "Script is running on ";

        /// <summary>
        /// Application names as they appear in PARAM values. UpdateDllInfo uses eSolution as the
        /// PARAM for the main assembly.
        /// </summary>
        private class AppNameList
        {
            public static string eSolution = "eSolution";
            public static string eLeave = "eLeave";
            public static string ePaySlip = "ePaySlip";
            public static string eAttendance = "eAttendance";
            public static string eTimeClock = "eTimeClock";
            public static string eAppraisal = "eAppraisal";
            public static string eHR = "eHR";
            public static string eClaim = "eClaim";
            public static string eTraining = "eTraining";
            public static string eCasualLabor = "eCasualLabor";
            public static string eRecruit = "eRecruit";
            public static string eFlow = "eFlow";
            public static string eJob = "eJob";
            public static string eMealTracking = "eMealTracking";
            public static string eTransfer = "eTransfer";
            public static string eUniform = "eUniform";
            public static string TimeSheet = "TimeSheet";
        }

        /// <summary>
        /// Assembly file names in bin, one per application. GetDllInfo maps an enabled
        /// application's PARAM to one of these names, and UpdateDllInfo strips dllPrefixForReplace
        /// from a file name to get back the application name.
        /// </summary>
        private class DllNameList
        {
            public static string dllPrefixForReplace = "Lorrerex.eSolution.";
            public static string eSolution = "Lorrerex.eSolution.dll";
            public static string eLeave = "Lorrerex.eSolution.eLeave.dll";
            public static string ePaySlip = "Lorrerex.eSolution.ePaySlip.dll";
            public static string eAttendance = "Lorrerex.eSolution.eAttendance.dll";
            public static string eTimeClock = "Lorrerex.eSolution.eTimeClock.dll";
            public static string eAppraisal = "Lorrerex.eSolution.eAppraisal.dll";
            public static string eHR = "Lorrerex.eSolution.eHR.dll";
            public static string eClaim = "Lorrerex.eSolution.eClaim.dll";
            public static string eTraining = "Lorrerex.eSolution.eTraining.dll";
            public static string eCasualLabor = "Lorrerex.eSolution.eCasualLabor.dll";
            public static string eRecruit = "Lorrerex.eSolution.eRecruit.dll";
            public static string eFlow = "Lorrerex.eSolution.eFlow.dll";
            public static string eJob = "Lorrerex.eSolution.eJob.dll";
            public static string eMealTracking = "Lorrerex.eSolution.eMealTracking.dll";
            public static string eTransfer = "Lorrerex.eSolution.eTransfer.dll";
            public static string eUniform = "Lorrerex.eSolution.eUniform.dll";
            public static string TimeSheet = "Lorrerex.eSolution.TimeSheet.dll";
        }

        /// <summary>
        /// Holds one row per table-script group. The page object is rebuilt on every request, so
        /// this table starts empty each time: Page_Load adds its columns and only
        /// btnLoadScript_Click adds rows. Later postbacks work from the DataList items that were
        /// already bound, not from this table.
        /// </summary>
        DataTable dtScript = new DataTable("dtScript");

        /// <summary>
        /// Releases the shared connection when the page unloads, through CloseDB, which does
        /// nothing if no connection was created.
        /// </summary>
        protected void Page_Unload(System.EventArgs e)
        {
            CloseDB(); 
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Makes the DataList trigger partial postbacks, so commands raised inside it refresh
            // the update panels instead of the whole page.
            ScritpManager1.RegisterAsyncPostBackControl(dlDbScriptInfo);

            // The columns are added on every request because dtScript is a new table each time.
            // The Contains checks keep each column from being added twice.
            if(!dtScript.Columns.Contains("IS_CHECK"))
                dtScript.Columns.Add(new DataColumn("IS_CHECK"));

            if (!dtScript.Columns.Contains("APP_NAME"))
                dtScript.Columns.Add(new DataColumn("APP_NAME"));

            if (!dtScript.Columns.Contains("TABLE_NAME"))
                dtScript.Columns.Add(new DataColumn("TABLE_NAME"));

            if (!dtScript.Columns.Contains("SCRIPT_FILE"))
                dtScript.Columns.Add(new DataColumn("SCRIPT_FILE"));

            if (!dtScript.Columns.Contains("ACTUAL_SCRIPT"))
                dtScript.Columns.Add(new DataColumn("ACTUAL_SCRIPT"));

            if (!dtScript.Columns.Contains("SCRIPT"))
                dtScript.Columns.Add(new DataColumn("SCRIPT"));

            if (!dtScript.Columns.Contains("STATUS"))
                dtScript.Columns.Add(new DataColumn("STATUS"));

            if (!dtScript.Columns.Contains("COMPANY"))
                dtScript.Columns.Add(new DataColumn("COMPANY"));

            if (!IsPostBack)
            {
                // On first load, OpenDB is called with no company. For ADS that opens the system
                // database root, which BindCheckBoxCompany may query for company codes. The
                // connection is closed again once both lists are filled.
                this.lblDbScriptRunOn.Visible = false;

                OpenDB(null);

                BindCheckBoxCompany();
                BindCheckBoxApplication();

                CloseDB();               
            }

            // The password check runs on every request, first load and postbacks alike, so the two
            // panels are shown or hidden according to whatever txtPwd holds at that moment.
            btnGo_Click(null, null);
            // The error label is shown only when an earlier step put text into it during this
            // request.
            this.lblErrorMessage.Visible = !string.IsNullOrEmpty(lblErrorMessage.Text) ? true : false;
        }

        protected void btnGo_Click(object sender, System.EventArgs e)
        {
            // Access is granted only when the DBMaintainPassword setting exists and is non-empty
            // and the typed text matches it, ignoring case. A missing setting hides both panels
            // whatever is typed.
            string sAdminPwd = ConfigurationManager.AppSettings["DBMaintainPassword"];
            bool bAllowed = !string.IsNullOrEmpty(sAdminPwd) && txtPwd.Text.ToLower() == sAdminPwd.ToLower();
            divInput.Visible = bAllowed;
            divDisplay.Visible = bAllowed;     
        }

        protected void btnLoadScript_Click(object sender, System.EventArgs e)
        {
            // Resets the progress bar value for the newly loaded set of scripts.
            hidProgressIndex.Value = "0";

            btnRunScript.Enabled = true;

            lblDbScriptRunOn.Visible = true;
            lblDbScriptRunOn.Text = "DB scripts loaded.";

            // At least one application must be ticked. Otherwise no file is read and the grid
            // keeps what it last showed.
            if (!IsValidLoadDbScript())
            {
                MsgBox.ErrPrompt(this, "Please input at least one application.");
                return;
            }

            //*** All DB Script file inside DBScript folder have been prefix with ads_ for Advantage, sql_ for SQL Server ****//
            string sDbType = ConfigurationManager.AppSettings["ConnectionType"].ToString();
            // Only ADS and SQL get a prefix. For any other ConnectionType, such as ADSOLEDB, the
            // file name has no prefix at all.
            string sDbScriptPrefix = ""; 

            if(sDbType == "ADS")
                sDbScriptPrefix = "ads_"; 
            else if (sDbType == "SQL")
                sDbScriptPrefix = "sql_";

            foreach (ListItem li in chkblApplication.Items)
            {
                if (li.Selected == true)
                {
                    // Works out which file to read. The application eSolution reads
                    // ~/DBScripts/{prefix}table_main.txt and TimeSolution reads
                    // ~/DBScripts/{prefix}table_shared.txt. Any other value V reads
                    // ~/V/DBScripts/{prefix}table_V.txt. For example, eLeave on SQL gives
                    // ~/eLeave/DBScripts/sql_table_eLeave.txt.
                    string sPath = "DBScripts";
                    if (li.Value == "eSolution")
                        sPath = "~/" + sPath + "/" + sDbScriptPrefix + "table_main.txt";
                    else if (li.Value == "TimeSolution")
                        sPath = "~/" + sPath + "/" + sDbScriptPrefix + "table_shared.txt";
                    else
                        sPath = "~/" + li.Value + "/" + sPath + "/" + sDbScriptPrefix + "table_" + li.Value + ".txt";

                    try
                    {
                        string sTableName = "";
                        StreamReader sr = new StreamReader(Server.MapPath(sPath));
                        int iCount = 0;
                        string sLine = "";
                        string sScript = "";

                        // Reads the file line by line. Only lines that mention ALTER TABLE, CREATE
                        // TABLE or CREATE INDEX, and mention neither DELETE FROM nor DROP, are
                        // kept; all other lines are skipped. Consecutive kept lines that name the
                        // same table are joined into one script. A new row is written each time
                        // the table name changes.
                        while ((sLine = sr.ReadLine()) != null)
                        {
                            if (!string.IsNullOrEmpty(sLine))
                            {
                                string sCurrScriptTable = "";
                                // The keywords are tested on an upper-cased copy of the line, so
                                // they match in any letter case.
                                if (!sLine.ToUpper().Contains("DELETE FROM")
                                    && !sLine.ToUpper().Contains("DROP")
                                    && (sLine.ToUpper().Contains("ALTER TABLE")
                                    || sLine.ToUpper().Contains("CREATE TABLE")
                                    || sLine.ToUpper().Contains("CREATE INDEX")))
                                {
                                    int iIn = 0;
                                    int iOut = 0;

                                    if (sLine.ToUpper().Contains("CREATE TABLE"))
                                    {
                                        //support multiple ALTER.. and CREATE.. scripts for each table
                                        iIn = sLine.IndexOf("CREATE TABLE ") + "CREATE TABLE ".Length;
                                        iOut = sLine.IndexOf(" ", iIn, StringComparison.Ordinal);
                                        sCurrScriptTable = sLine.Substring(iIn, iOut - (iIn + 1));
                                    }
                                    else if (sLine.ToUpper().Contains("ALTER TABLE"))
                                    {
                                        //support multiple ALTER.. and CREATE.. scripts for each table
                                        iIn = sLine.IndexOf("ALTER TABLE ") + "ALTER TABLE ".Length;
                                        iOut = sLine.IndexOf(" ", iIn);
                                        sCurrScriptTable = sLine.Substring(iIn, iOut - iIn);
                                    }
                                    else if (sLine.ToUpper().Contains("CREATE INDEX"))
                                    {
                                        //support multiple ALTER.. and CREATE.. scripts for each table
                                        iIn = sLine.IndexOf(" ON ") + " ON ".Length;
                                        iOut = sLine.IndexOf(" (", iIn);
                                        sCurrScriptTable = sLine.Substring(iIn, iOut - iIn);
                                    }

                                    // A carriage return is added before each kept line is handled.
                                    // It separates joined statements in ACTUAL_SCRIPT and becomes
                                    // a line break in the SCRIPT display column. Because it is
                                    // added before the table check, a group that is about to be
                                    // stored also ends with one.
                                    sScript += "\r";

                                    // The first kept line of a file sets the current group's
                                    // table.
                                    if (string.IsNullOrEmpty(sTableName) && !string.IsNullOrEmpty(sCurrScriptTable))
                                    {
                                        sTableName = sCurrScriptTable;
                                    }

                                    //support ALTER multiple table in DB txt file
                                    //Continue to group ALTER.. , CREATE TABLE and CREATE INDEX scripts with the same table into one script
                                    if (sTableName == sCurrScriptTable)
                                    {
                                        sScript += sLine;
                                    }

                                    //If the ALTER.. , CREATE TABLE and CREATE INDEX scripts are not belong to the same
                                    // table, we start a new row for that current table name
                                    if (sTableName != sCurrScriptTable)
                                    {
                                        DataRow dr = dtScript.NewRow();
                                        dr["IS_CHECK"] = "true";
                                        dr["APP_NAME"] = li.Value;
                                        dr["SCRIPT_FILE"] = sPath;
                                        dr["ACTUAL_SCRIPT"] = sScript;
                                        // ACTUAL_SCRIPT keeps the raw text that is run later.
                                        // SCRIPT is the same text with carriage returns turned
                                        // into break tags for display.
                                        dr["SCRIPT"] = sScript.Replace("\r", "</br>");
                                        dr["TABLE_NAME"] = sTableName;
                                        dr["STATUS"] = "";
                                        dtScript.Rows.Add(dr);

                                        sScript = sLine;
                                        sTableName = sCurrScriptTable;
                                    }
                                }

                                iCount++;
                            }
                        }
                        sr.Close();

                        //show the last script scanned, as its row would not be added into dt inside the loop
                        if (!string.IsNullOrEmpty(sScript))
                        {
                            DataRow dr = dtScript.NewRow();
                            dr["IS_CHECK"] = "true";
                            dr["APP_NAME"] = li.Value;
                            dr["SCRIPT_FILE"] = sPath;
                            dr["ACTUAL_SCRIPT"] = sScript;
                            dr["SCRIPT"] = sScript.Replace("\r", "</br>");
                            dr["TABLE_NAME"] = sTableName;
                            dr["STATUS"] = "";
                            dtScript.Rows.Add(dr);
                        }
                    }
                    catch (Exception x)
                    {
                        valSelectedCompany.Text = x.ToString() + " , FILE PATH: " + Server.MapPath(sPath);
                        MsgBox.ErrPrompt(this, "DBScript file could not found. FILE PATH: " + Server.MapPath(sPath));
                        return;
                    }
                }
            }

            // Clears all run-progress state so the next Run starts from the first checked row and
            // the first selected company.
            hidTblName.Value = "";
            hidAppName.Value = "";
            hidRowIndex.Value = "";
            hidCompanyIndex.Value = "";
            hidCompanyNextIndex.Value = "";
       
            dlDbScriptInfo.DataSource = dtScript;
            dlDbScriptInfo.DataBind();            

            // The grid sits in an update panel, so it must be refreshed explicitly after this
            // partial postback.
            upDbScriptInfo.Update();
        }

        protected void btnRunScript_Click(object sender, System.EventArgs e)
        {
            lblErrorMessage.Text = "";
            // Each click runs at most one script row for one company. The hidden fields carry the
            // position forward to the next postback.
            btnRunScript.Enabled = false;

            bool bIsDBUpdated = false;
            lblDbScriptRunOn.Visible = true;

            if (!IsValidRunDbScript())
            {
                MsgBox.ErrPrompt(this, "Please input at least one company and one application.");
                return;
            }

            int iCount = 0;
            bool IsNexCompanyExist;

                // No company index is stored yet, so this is the first step of a run. The index of
                // the first ticked company is stored, counting all list items including unticked
                // ones.
                if (hidCompanyIndex.Value.Trim() == "")
                {
                    foreach (ListItem li in chkblCompany.Items)
                    {
                        if (li.Selected == true)
                        {
                            hidCompanyIndex.Value = iCount.ToString();
                            valSelectedCompany.Text = li.Value; 
                            break; 
                        }
                        iCount++;
                    }
                }

                // Looks ahead for the next ticked company after the current one and stores its
                // index, or -1 when there is none. dlDbScriptInfo_ItemCommand uses this to decide
                // whether the same row runs again for another company or the run moves on to the
                // next row. For example, with items 0 and 2 ticked and the current index 0, the
                // next index becomes 2.
                iCount = Convert.ToInt32(hidCompanyIndex.Value);
                IsNexCompanyExist = false;
                for (int i = iCount + 1; i < chkblCompany.Items.Count; i++)
                {
                    if (chkblCompany.Items[i].Selected == true)
                    {
                        IsNexCompanyExist = true;
                        hidCompanyNextIndex.Value = i.ToString();
                        break;
                    }
                }

                if(!IsNexCompanyExist)
                    hidCompanyNextIndex.Value = "-1";

                // Tries ticked companies from the stored index onward. The first one whose
                // database opens is processed and the method returns. A company that fails to open
                // only records its error, and the loop goes on to the next ticked company.
                for (int i = iCount; i < chkblCompany.Items.Count; i++)
                {
                    if (chkblCompany.Items[i].Selected == true)
                    {
                        if (OpenDB(chkblCompany.Items[i].Value))
                        {
                            //support - specific table scripts updates..
                            valSelectedCompany.Text = chkblCompany.Items[i].Value;

                            // A true result means CallDBScriptToExecute found a checked row at or
                            // after hidRowIndex, either to mark it or to run it. False means every
                            // row is done, and the grid is refreshed to show the finished message.
                            bIsDBUpdated = CallDBScriptToExecute(chkblCompany.Items[i].Value);
                            if (bIsDBUpdated)
                            {
                                // The assembly-date check and mail run only on a step that found a
                                // row, and while this company's connection is still open, because
                                // they read and write E_SETUP0 through it.
                                EmailToLorreRex(chkblCompany.Items[i].Value);
                            }
                            else
                                upDbScriptInfo.Update();

                            // The connection is closed before returning, so each step opens and
                            // closes its own company connection.
                            CloseDB();
                            return;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(AdsSysConn.ErrMsg))
                                lblErrorMessage.Text = AdsSysConn.ErrMsg;

                            lblDbScriptRunOn.Text = AdsSysConn.ErrMsg;                            
                        }
                    }
                }
        }

        /// <summary>
        /// Runs the script of one grid row. When btnRunScript_Click has already opened a company
        /// connection, the row runs only on that company and the hidden fields move on to the next
        /// step. When no connection is open, as when the row's button is clicked directly, the row
        /// runs on every ticked company, opening and closing each in turn.
        /// </summary>
        public void dlDbScriptInfo_ItemCommand(object source, DataListCommandEventArgs e)
        {
                if (e.CommandName == "RunScripts")
                {
                    Label valActualScript = (Label)e.Item.FindControl("valActualScript");
                    Label lblStatus = (Label)e.Item.FindControl("lblStatus");
                    Label lblTblName = (Label)e.Item.FindControl("lblTblName");
                    Label lblAppName = (Label)e.Item.FindControl("lblAppName");

                    Button btnExecute = (Button)e.Item.FindControl("btnExecute");

                    UpdatePanel upRunStatus = (UpdatePanel)e.Item.FindControl("upRunStatus");

                    string sScripts = string.Empty;

                    // A non-null connection means this command was raised during a Run step, so
                    // the row runs only on the company in valSelectedCompany.
                    if (AdsSysConn != null)
                    {
                        // The stored ACTUAL_SCRIPT text is run as a single command. Success or the
                        // connection's error text is added to the row's status, so the results for
                        // several companies build up in one label.
                        bResult = AdsSysConn.ExecuteScalar(valActualScript.Text, false, ref sScripts);

                        if (bResult)
                        {
                            lblStatus.Text = lblStatus.Text + "[" + valSelectedCompany.Text + "] Success!";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(lblStatus.Text))
                                lblStatus.Text += "\\n";

                            lblStatus.Text += "Error occurs..[COMPANY-" + valSelectedCompany.Text + ", " + AdsSysConn.ErrMsg + "]";
                        }

                        // Escaped "\n" markers in the status text are turned into break tags so
                        // each company's result shows on its own line.
                        lblStatus.Text = lblStatus.Text.Replace("\\n", "</br>");
                        hidTblName.Value = lblTblName.Text;
                        hidAppName.Value = lblAppName.Text;

                        // Finds the next checked row after this one. If none is found,
                        // iNextItemIndex stays at ItemIndex + 1. That index is at or past the last
                        // row, so CallDBScriptToExecute then finds nothing and ends the run.
                        string sNextSelectedTableName = "";
                        int iNextItemIndex = e.Item.ItemIndex + 1;

                        for (int i = iNextItemIndex; i < dlDbScriptInfo.Items.Count; i++)
                        {
                            Label lblTblName1 = (Label)dlDbScriptInfo.Items[i].FindControl("lblTblName");
                            CheckBox chkItemChecked = (CheckBox)dlDbScriptInfo.Items[i].FindControl("chkSelect");
                            if (chkItemChecked.Checked == true)
                            {
                                sNextSelectedTableName = lblTblName1.Text;
                                iNextItemIndex = i;
                                break;
                            }
                        }

                        lblDbScriptRunOn.Text = sInitialStatus + " " + valSelectedCompany.Text + "." + lblTblName.Text + " ......";

                        // If another ticked company is waiting, only the company index moves
                        // ahead, so the next step runs this same row on that company. Otherwise
                        // the row index moves to the next checked row and both company indexes are
                        // cleared, so the next step starts again from the first ticked company.
                        // For example, with companies 0 and 2: the row runs on 0, the index
                        // becomes 2, the row runs on 2, then the run moves to the next row.
                        if (!string.IsNullOrEmpty(hidCompanyIndex.Value) && !string.IsNullOrEmpty(hidCompanyNextIndex.Value))
                        {
                            int iCurrCompanyIndex = Convert.ToInt32(hidCompanyIndex.Value);
                            int iCompanyNextIndex = Convert.ToInt32(hidCompanyNextIndex.Value);

                            if (iCurrCompanyIndex < iCompanyNextIndex)
                            {
                                hidCompanyIndex.Value = iCompanyNextIndex.ToString();
                                lblDbScriptRunOn.Text = sInitialStatus + " " + chkblCompany.Items[iCompanyNextIndex].Value + "." + lblTblName.Text + " ......";
                                hidCompanyIndex.Value = hidCompanyNextIndex.Value;

                            }
                            else
                            {
                                hidRowIndex.Value = iNextItemIndex.ToString();
                                lblDbScriptRunOn.Text = sInitialStatus + " " + valSelectedCompany.Text + "." + sNextSelectedTableName + " ......";

                                hidCompanyIndex.Value = ""; ;
                                hidCompanyNextIndex.Value = "";
                            }
                        }
                        
                        // Keeps the progress sum below working when no row index has been stored.
                        if (string.IsNullOrEmpty(hidRowIndex.Value))
                                hidRowIndex.Value = "0";

                    }
                    else
                    {
                        // With no connection open, the row runs against every ticked company in
                        // list order. The status is replaced by "Success!" on success, and errors
                        // are added to it. If a company fails to open, the error is shown and the
                        // loop stops, so later companies are skipped.
                        foreach (ListItem li in chkblCompany.Items)
                        {
                            if (li.Selected == true)
                            {
                                valSelectedCompany.Text = li.Value;
                                lblDbScriptRunOn.Text = sInitialStatus + " " + valSelectedCompany.Text + "." + lblTblName.Text + " ......";

                                if (OpenDB(li.Value))
                                {
                                    bResult = AdsSysConn.ExecuteScalar(valActualScript.Text, false, ref sScripts);

                                    if (bResult)
                                    {
                                        lblStatus.Text = "Success!";
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(lblStatus.Text))
                                            lblStatus.Text += "\\n";

                                        lblStatus.Text += "Error occurs..[COMPANY-" + valSelectedCompany.Text + ", " + AdsSysConn.ErrMsg + "]";
                                    }

                                    lblStatus.Text = lblStatus.Text.Replace("\\n", "</br>");
                                    upRunStatus.Update();
                                    upDbScriptInfo.Update();
                                }
                                else
                                {
                                    MsgBox.ErrPrompt(this, AdsSysConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }

                                CloseDB();
                            }
                        }
                    }

                    // Progress is the stored row index divided by the number of grid rows, times
                    // 100, rounded to a whole number. For example, row index 3 of 4 rows gives 75.
                    hidProgressIndex.Value = Math.Round((Extensions.ToDecimal(hidRowIndex.Value) / Extensions.ToDecimal(dlDbScriptInfo.Items.Count)) * 100, 0).ToString();
                    upRunStatus.Update();
                    upDbScriptInfo.Update();
                }
                else if (e.CommandName == "ShowScripts")
                {
                }
        }

        protected void dlDbScriptInfo_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // Ticks the header select-all box or each row's box as the grid is bound, so every
            // loaded script starts selected.
            if (IsPostBack)
            {
                CheckBox chkSelectAll = (CheckBox)e.Item.FindControl("chkSelectAll");
                CheckBox chkSelCtrl = (CheckBox)e.Item.FindControl("chkSelect");
                if (chkSelectAll != null)
                    chkSelectAll.Checked = true;
                else if (chkSelCtrl != null)
                    chkSelCtrl.Checked = true;
            }

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {

                HiddenField hidScript = (HiddenField)e.Item.FindControl("hidScript");
                ImageButton ibtnUpdateScript = (ImageButton)e.Item.FindControl("ibtnUpdateScript");
                UpdatePanel upRunStatus = (UpdatePanel)e.Item.FindControl("upRunStatus");

                Button btnExecute = (Button)e.Item.FindControl("btnExecute");

                // Each row's execute button is registered for partial postback, so its command
                // refreshes the update panels instead of reloading the page.
                ScritpManager1.RegisterAsyncPostBackControl(btnExecute);
            }
        }


        /// <summary>
        /// Handles a row's image button. It finds the row through the button's naming container and
        /// shows that row's hidScript text and table name in the modal popup.
        /// </summary>
        protected void btnHidden_Click(object sender, System.EventArgs e)
        {
            ImageButton ibtnUpdateScript = sender as ImageButton;
            DataListItem dli = (DataListItem)ibtnUpdateScript.NamingContainer;

            HiddenField hidScript = (HiddenField)dli.FindControl("hidScript");
            Label lblTblName = (Label)dli.FindControl("lblTblName");

            ltlPopupScript.Text = hidScript.Value;
            lblUpdateScriptTitle.Text = lblTblName.Text;

            // The popup's update panel is refreshed before the modal is shown, so the popup opens
            // with the new text.
            udpPopup.Update();

            mpeUpdateScript.Show();
        }

        protected void btnExecute_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Opens the shared connection for one company, or for the system root when sCompany is
        /// null. The root path comes from AdvDBRoot unless a "{company}-AdvDBRoot" setting
        /// overrides it; with a null company that key becomes "-AdvDBRoot". It returns false and
        /// shows the connection's error when opening fails.
        /// </summary>
        protected bool OpenDB(string sCompany)
        {
            DbUtil.DbToken tokenDB = new DbUtil.DbToken();

            string sAdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();

            // sCompany is case sensitive, as server is not on Case Sensitive
            if (ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"] != null)
                sAdvDBRoot = ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"].ToString();           


            switch (ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                case "ADS":
                    tokenDB.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim(); ;
                    // For ADS with a company X, the database is {root}\Company\X\X.add. Without a
                    // company it is the root alone, which is how Page_Load reaches the system
                    // database.
                    tokenDB.Database = sAdvDBRoot + (!string.IsNullOrEmpty(sCompany) ? "\\Company\\" + sCompany + "\\" + sCompany + ".add" : "");
                    
                    tokenDB.User = "AdsSys";
                    tokenDB.Id = ConfigurationManager.AppSettings["AdsSysPassword"];
                    tokenDB.DbSource = 3; // Advantage
                    tokenDB.ParamSyntax = ":";
                    break;
                case "ADSOLEDB":
                    tokenDB.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim(); ;
                    // Unlike ADS, this path always adds the company folder, even when sCompany is
                    // null.
                    tokenDB.Database = sAdvDBRoot + "\\Company\\" + sCompany + "\\" + sCompany + ".add";
                    tokenDB.User = "AdsSys";
                    tokenDB.Id = ConfigurationManager.AppSettings["AdsSysPassword"];
                    tokenDB.DbSource = 2; // ADS OLEDB
                    tokenDB.ParamSyntax = ":";
                    break;
                case "SQL":
                    tokenDB.Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    // On SQL Server the company code itself is used as the database name.
                    tokenDB.Database = sCompany;
                    tokenDB.User = ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                    tokenDB.Id = ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim(); ;
                    tokenDB.DbSource = 1; // SQL Server
                    tokenDB.ParamSyntax = "@";
                    break;

            }

            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                tokenDB.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                tokenDB.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            // The connection object is created once and reused, so later calls only reopen it with
            // a new token.
            if (AdsSysConn == null) AdsSysConn = new Lorrerex.DbUtil.DbConnect();

            if (AdsSysConn.OpenConnection(tokenDB))
            {
                return true;
            }
            else
            {
                lblDbScriptRunOn.Text = AdsSysConn.ErrMsg;
                return false;
            }
        }

        /// <summary>
        /// Closes the shared connection but keeps the object, so OpenDB can reopen it for the next
        /// company.
        /// </summary>
        protected bool CloseDB()
        {
            if (AdsSysConn != null)
                bResult = AdsSysConn.CloseConnection();

            return bResult;
        }

        /// <summary>
        /// Moves the run forward by one row. On the first step it only finds the first checked row,
        /// stores its index and shows the status, without running anything. On later steps it skips
        /// unchecked rows from the stored index, counting hidRowIndex up for each, and runs the
        /// first checked row by raising its execute button's postback event.
        /// </summary>
        protected bool CallDBScriptToExecute(string sCompany)
        {
            bool bIsDBUpdated = false;

            if (hidRowIndex.Value.Trim() == "")
            {
                int iCount = 0;
                foreach (DataListItem dli in dlDbScriptInfo.Items)
                {
                    Label lblTblName = (Label)dli.FindControl("lblTblName");
                    CheckBox chkItemChecked = (CheckBox)dli.FindControl("chkSelect");
                    if (chkItemChecked.Checked == true)
                    {
                        bIsDBUpdated = true;
                        hidRowIndex.Value = iCount.ToString();

                        //support - specific table scripts updates..
                        lblDbScriptRunOn.Text = sInitialStatus + " " + valSelectedCompany.Text + "." + lblTblName.Text + " ......";

                        upDbScriptInfo.Update();
                        break;
                    }
                    iCount++;
                }
            }
            else
            {
                int iCount = 0;
                iCount = Convert.ToInt32(hidRowIndex.Value);
                for (int i = iCount; i < dlDbScriptInfo.Items.Count; i++)
                {
                    CheckBox chkItemChecked = (CheckBox)dlDbScriptInfo.Items[i].FindControl("chkSelect");

                    if (chkItemChecked.Checked == true)
                    {
                        bIsDBUpdated = true;
                        Button btn = (Button)dlDbScriptInfo.Items[i].FindControl("btnExecute");
                        // Raising the button's postback event fires its Click and Command events.
                        // The Command event bubbles up to the DataList, so
                        // dlDbScriptInfo_ItemCommand runs the row's script on the connection that
                        // is already open, and updates the hidden fields in the same request.
                        IPostBackEventHandler t = btn; t.RaisePostBackEvent(string.Empty);

                        break;
                    }
                    else
                        hidRowIndex.Value = (Convert.ToInt32(hidRowIndex.Value) + 1).ToString();
                }
            }

            // No checked row was found from the stored index onward, so the run is over. All
            // progress fields are cleared so the next Run starts from the beginning.
            if (!bIsDBUpdated)
            {
                hidRowIndex.Value = "";
                hidTblName.Value = "";
                hidAppName.Value = "";
                hidCompanyIndex.Value = "";
                hidCompanyNextIndex.Value = "";

                lblDbScriptRunOn.Text = "DB scripts updated base on request.";
                upDbScriptInfo.Update();
            }

            return bIsDBUpdated;
        }

        /// <summary>
        /// Runs while the company connection is still open. It loads the assembly dates stored
        /// under CATEGORY DLLInfo, gathers the current assembly dates from bin, and, if any is
        /// newer or missing, saves them and mails a summary. Each failure shows sErrMsg in the
        /// status label and closes the connection.
        /// </summary>
        protected void EmailToLorreRex(string sCompany)
        {
            bResult = GetParamInfo("dtLastDllInfo", "DLLInfo", null, null, null);
            if (!bResult)
            {
                lblDbScriptRunOn.Text = sErrMsg;
                CloseDB();
            }
            else
            {
                DataTable dtLastDllInfo = AdsSysConn.dbDataSet.Tables["dtLastDllInfo"];
                DataTable dtCurrentDllInfo = GetDllInfo("dtCurrentDllInfo");

                // GetDllInfo reports problems only through sErrMsg, so a non-empty value here
                // means the current assembly list cannot be trusted.
                if (!string.IsNullOrEmpty(sErrMsg))
                {
                    lblDbScriptRunOn.Text = sErrMsg;
                    CloseDB();
                }
                else
                {
                    bool bEmailtoLorrerex = CheckNeedEmail(dtLastDllInfo, dtCurrentDllInfo);

                    if (bEmailtoLorrerex)
                    {
                        // UpdateDllInfo returns true even when single rows fail to save, so the
                        // mail is sent whenever the comparison asks for it.
                        if (UpdateDllInfo(dtLastDllInfo, dtCurrentDllInfo))
                        {
                            if (!SendMailUpdateInfo(sCompany, dtCurrentDllInfo))
                            {
                                lblDbScriptRunOn.Text = "DBScripts updated as above status. Update email can not be send to Lorrerex. Error : " + sErrMsg;
                                CloseDB();
                            }
                        }
                    }
                }
            }
        }   

        /// <summary>
        /// Fills the company list. For ADS and ADSOLEDB it uses the comma-separated AdvDatabase
        /// setting, or, when that setting is absent, the COMPANY_CODE values from mcompany on the
        /// connection Page_Load opened. For SQL it uses only SqlDatabase, so without that setting
        /// the list stays empty.
        /// </summary>
        protected void BindCheckBoxCompany()
        {
            if (ConfigurationManager.AppSettings["ConnectionType"] == null || string.IsNullOrEmpty(ConfigurationManager.AppSettings["ConnectionType"].ToString()))
            {
                MsgBox.ErrPrompt(this, "Please defined ConnectionType in web.config file");
            }
            else
            {
                string sConnType = ConfigurationManager.AppSettings["ConnectionType"].ToString();

                if (sConnType == "ADS" || sConnType == "ADSOLEDB")
                {

                    string[] arDatabase = null;
                    if (ConfigurationManager.AppSettings["AdvDatabase"] != null)
                    {
                        // Only the whole setting is trimmed before it is split, so any spaces
                        // around the commas stay part of each company value.
                        arDatabase = ConfigurationManager.AppSettings["AdvDatabase"].ToString().Trim().Split(',');
                        if (arDatabase != null)
                        {
                            for (int i = 0; i < arDatabase.Length; i++)
                            {
                                chkblCompany.Items.Add(arDatabase[i]);
                            }
                        }
                    }
                    else
                    {
                        string sSQL = "select COMPANY_CODE from mcompany order by COMPANY_CODE";
                        IDataReader reader = null;
                        bResult = AdsSysConn.FillReader(sSQL, false, ref reader);
                        // When the company query fails, the connection is closed and the field set
                        // to null. OpenDB will create a new connection object the next time it is
                        // called.
                        if (!bResult)
                        {
                            MsgBox.MsgPrompt(this, AdsSysConn.ErrMsg);
                            AdsSysConn.CloseConnection();
                            AdsSysConn = null;
                        }
                        else
                        {
                            while (reader.Read())
                            {
                                ListItem li = new ListItem();
                                li.Value = reader[0].ToString().Trim();
                                li.Text = reader[0].ToString().Trim();
                                chkblCompany.Items.Add(li);
                            }
                            reader.Close();
                        }
                    }
                }
                else if (sConnType == "SQL")
                {
                    string[] arDatabase = null;
                    if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
                    {
                        arDatabase = ConfigurationManager.AppSettings["SqlDatabase"].ToString().Trim().Split(',');
                        if (arDatabase != null)
                        {
                            for (int i = 0; i < arDatabase.Length; i++)
                            {
                                chkblCompany.Items.Add(arDatabase[i]);
                            }
                        }
                    }
                }
              

            }
        }

        protected void BindCheckBoxApplication()
        {
            if (ConfigurationManager.AppSettings["EApplicationList"] == null || string.IsNullOrEmpty(ConfigurationManager.AppSettings["EApplicationList"].ToString()))
            {
                MsgBox.ErrPrompt(this, "Please defined EApplicationList in web.config file. You may seperate with semicolon if you have more than one application.");
            }
            else
            {
                // Applications are separated by semicolons, and each one's text and value are the
                // same. btnLoadScript_Click builds each file path from that value.
                string[] AppList = ConfigurationManager.AppSettings["EApplicationList"].ToString().Split(';');

                for (int k = 0; k < AppList.Length; k++)
                {
                    chkblApplication.Items.Add(new ListItem(AppList[k], AppList[k]));
                }
            }
        }

        /// <summary>
        /// True when at least one application is ticked.
        /// </summary>
        protected bool IsValidLoadDbScript()
        {
            bool bValidData = false;

            foreach (ListItem li in chkblApplication.Items)
            {
                if (!bValidData && li.Selected == true)
                {
                    bValidData = true;
                    break;
                }
            }

            return bValidData;
        }

        /// <summary>
        /// Both lists must have at least one ticked entry before a run can start.
        /// </summary>
        protected bool IsValidRunDbScript()
        {
            bool bValidData = false;
            bool bValidApplication = false;

            foreach (ListItem li in chkblCompany.Items)
            {
                if (!bValidData && li.Selected == true)
                {
                    bValidData = true;
                    break;
                }
            }

            foreach (ListItem li in chkblApplication.Items)
            {
                if (!bValidApplication && li.Selected == true)
                {
                    bValidApplication = true;
                    break;
                }
            }

            return bValidData && bValidApplication;
        }

        /// <summary>
        /// Builds and sends the assembly summary mail for one company, with the default recipient
        /// and sender replaced by the EmailToLorrerex and EmailFromDBMaintain settings when they
        /// are set. If the first send fails, it tries once more through the fallback account. It
        /// returns false, with the mail error added to sErrMsg, only when both attempts fail.
        /// </summary>
        protected bool SendMailUpdateInfo(string sCompanyCode, DataTable dtCurrentDllInfo)
        {
            Dictionary<string, object> htValue = new Dictionary<string, object>();
            Dictionary<string, object> htWhere = new Dictionary<string, object>();
            string sCompInfo = GetCompnayInfo();
            

            Email.Parameter mailInfo = new Email.Parameter();
            mailInfo.DbConn = AdsSysConn;
            mailInfo.To = "support@vendor.example";
            mailInfo.From = "dbmaintain@vendor.example";
            // The subject ends with the text before the first comma of the company info, which is
            // the company name. A non-empty string from GetCompnayInfo always contains four
            // commas, so IndexOf always finds one.
            mailInfo.Subject = "eSolution2011-[" + sCompanyCode + "] " + (string.IsNullOrEmpty(sCompInfo) ? "" : sCompInfo.Substring(0, sCompInfo.IndexOf(",")));

            if (ConfigurationManager.AppSettings["EmailToLorrerex"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["EmailToLorrerex"]))
            {
                mailInfo.To = ConfigurationManager.AppSettings["EmailToLorrerex"];
            }

            if (ConfigurationManager.AppSettings["EmailFromDBMaintain"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["EmailFromDBMaintain"]))
            {
                mailInfo.From = ConfigurationManager.AppSettings["EmailFromDBMaintain"];
            }

            // The attachment's first line is "code,company,addr1,addr2,addr3,postal". Each
            // following line is "dll name,modify date", with a newline placed only between lines,
            // so the text does not end with a newline.
            StringBuilder sbAttachmentContent = new StringBuilder();
            sbAttachmentContent.Append(sCompanyCode + ",");
            sbAttachmentContent.Append(sCompInfo);
            sbAttachmentContent.Append("\n");

            int iNotEmptyLine = 0;
            foreach (DataRow drInfo in dtCurrentDllInfo.Rows)
            {
                if (iNotEmptyLine > 0)
                    sbAttachmentContent.Append("\n");

                sbAttachmentContent.Append(drInfo["DLL_NAME"]);
                sbAttachmentContent.Append(",");
                sbAttachmentContent.Append(drInfo["MODIFY_DATE"]);

                iNotEmptyLine++;
            }

            mailInfo.AttachmentType = Email.AttachmentType.MemoryStreamOnly;
            System.Net.Mail.Attachment[] arAttachment = new System.Net.Mail.Attachment[1];
            // The attachment is built in memory from the text. Its file name is the company code,
            // an underscore and the current local time.
            arAttachment[0] = System.Net.Mail.Attachment.CreateAttachmentFromString(sbAttachmentContent.ToString(), sCompanyCode + "_" + DateTime.Now.ToString() + ".txt", null, "text/plain"); 
            mailInfo.NetMailAttachmentList = arAttachment;

            Email mail = new Email(mailInfo);

            bResult = mail.Send();
            if (!bResult)
            {
                //create a new email because SwitchServer will cause error to the next mail...
                mail = new Email(mailInfo);

                //Try to send through the fallback mail account
                mailInfo.From = "mailer@vendor.example";
                mailInfo.MailServerIP = "smtp.gmail.com";
                mailInfo.MailServerPort = "587";
                mailInfo.EnableSSL = true;
                mailInfo.EnableAuthentication = true;
                mailInfo.LoginId = "mailer@vendor.example";
                mailInfo.LoginName = "mailer@vendor.example";
                mailInfo.LoginPwd = ConfigurationManager.AppSettings["FallbackMailPassword"];

                bResult = mail.Send();
                if (!bResult)
                {
                    sErrMsg += mail.ErrMsg;

                    return false;
                }
            }

            return true;
        }

        protected bool GetParamInfo(string sTblName, string sCategory, string sDescr, string sParam, string sValue)
        {           
            Dictionary<string, object> htParameter = new Dictionary<string, object>();
            htParameter.Add(AdsSysConn.ParamSyntax + "CATEGORY", sCategory);

            string sSQL = "select PARAM,DESCR,VALUE,CATEGORY from E_SETUP0 where CATEGORY=" + AdsSysConn.ParamSyntax + "CATEGORY";
                    
            if (!string.IsNullOrEmpty(sDescr))
            {
                sSQL += " and DESCR=" + AdsSysConn.ParamSyntax + "DESCR";
                htParameter.Add(AdsSysConn.ParamSyntax + "DESCR", sDescr);
            }

            if (!string.IsNullOrEmpty(sParam))
            {
                sSQL += " and PARAM=" + AdsSysConn.ParamSyntax + "PARAM";
                htParameter.Add(AdsSysConn.ParamSyntax + "PARAM", sParam);
            }

            if (!string.IsNullOrEmpty(sValue))
            {
                sSQL += " and VALUE=" + AdsSysConn.ParamSyntax + "VALUE";
                htParameter.Add(AdsSysConn.ParamSyntax + "VALUE", sValue);
            }

            sSQL += " order by SORT_ORDER,PARAM";
            bResult = AdsSysConn.OpenTable(sSQL, sTblName, htParameter);

            if (!bResult)
            {
                sErrMsg = AdsSysConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the latest YEAR row of PAYPARA1 and returns
        /// "COMPANY,CADDR1,CADDR2,CADDR3,CPOSTAL_CODE", each part trimmed. It returns an empty
        /// string when the query fails or finds no rows.
        /// </summary>
        protected string GetCompnayInfo()
        {
            StringBuilder sbCompany = new StringBuilder("");

            string sSQL = "select top 1 YEAR,COMPANY,CADDR1,CADDR2,CADDR3,CPOSTAL_CODE from PAYPARA1 order by YEAR desc";
            bResult = AdsSysConn.OpenTable(sSQL, "dtCompany");
            if (!bResult)
            {
                sErrMsg = sbCompany.ToString();
                return "";
            }
            else
            {
                if (AdsSysConn.dbDataSet.Tables["dtCompany"].Rows.Count > 0)
                {
                    DataRow drCompany = AdsSysConn.dbDataSet.Tables["dtCompany"].Rows[0];

                    sbCompany.Append(drCompany["COMPANY"].ToString().Trim());
                    sbCompany.Append(",");
                    sbCompany.Append(drCompany["CADDR1"].ToString().Trim());
                    sbCompany.Append(",");
                    sbCompany.Append(drCompany["CADDR2"].ToString().Trim());
                    sbCompany.Append(",");
                    sbCompany.Append(drCompany["CADDR3"].ToString().Trim());
                    sbCompany.Append(",");
                    sbCompany.Append(drCompany["CPOSTAL_CODE"].ToString().Trim());
                }

                return sbCompany.ToString();
            }
        }

        /// <summary>
        /// Decides whether the assembly dates changed since they were last saved. It returns true
        /// when the main assembly, or any current assembly, has no saved DESCR row, or when a
        /// file's LastWriteTime is later than its saved VALUE. Blank dates on either side count as
        /// today.
        /// </summary>
        protected bool CheckNeedEmail(DataTable dtLastDllInfo, DataTable dtCurrentDllInfo)
        {
            string sFilter = "DESCR='Lorrerex.eSolution.dll'";

            DataView dvDllInfo = new DataView(dtLastDllInfo, sFilter, null, DataViewRowState.CurrentRows);
            DateTime dtLastDate = DateTime.Today;
            // If no date was ever saved for the main assembly, a mail is needed.
            if (dvDllInfo.Count < 1)
                return true;

            else
            {
                if (!string.IsNullOrEmpty(dvDllInfo[0]["VALUE"].ToString()))
                {
                    dtLastDate = Convert.ToDateTime(dvDllInfo[0]["VALUE"]);
                }

                sFilter = "DLL_NAME='Lorrerex.eSolution.dll'";
                DataView dvCurrInfo = new DataView(dtCurrentDllInfo, sFilter, null, DataViewRowState.CurrentRows);
                DateTime dtCurrDate = DateTime.Today;
                if (!string.IsNullOrEmpty(dvCurrInfo[0]["MODIFY_DATE"].ToString()))
                {
                    dtCurrDate = Convert.ToDateTime(dvCurrInfo[0]["MODIFY_DATE"]);
                }

                // A newer main assembly alone is enough to send the mail, so the per-assembly loop
                // is skipped.
                if (dtLastDate < dtCurrDate)
                {
                    return true;
                }


                bool bUpdate = false;

                // Checks each current assembly against its saved row, matched by file name. The
                // first newer one stops the loop and adds the two dates to sErrMsg, which also
                // appears in the status text if sending fails later.
                foreach (DataRow dr in dtCurrentDllInfo.Rows)
                {
                    dtCurrDate = DateTime.Today;
                    if (!string.IsNullOrEmpty(dr["MODIFY_DATE"].ToString()))
                    {
                        dtCurrDate = Convert.ToDateTime(dr["MODIFY_DATE"]);
                    }

                    sFilter = "DESCR='" + dr["DLL_NAME"].ToString().Trim() + "'";
                    dvDllInfo = new DataView(dtLastDllInfo, sFilter, null, DataViewRowState.CurrentRows);
                    dtLastDate = DateTime.Today;

                    if (dvDllInfo.Count < 1)
                        return true;

                    if (!string.IsNullOrEmpty(dvDllInfo[0]["VALUE"].ToString()))
                    {
                        dtLastDate = Convert.ToDateTime(dvDllInfo[0]["VALUE"]);
                    }

                    if (!bUpdate && dtLastDate < dtCurrDate)
                    {
                        bUpdate = true;
                        sErrMsg = sErrMsg + dtLastDate.ToString() + " < " + dtCurrDate.ToString();
                        break;
                    }
                }

                return bUpdate;
            }            
        }

        /// <summary>
        /// Saves each current assembly's modify date into VALUE and its full path into MEMO under
        /// CATEGORY DLLInfo. It updates the row keyed by PARAM, DESCR and CATEGORY when a saved
        /// DESCR row exists, and inserts a new one otherwise. Failures are added to sErrMsg, and
        /// the method returns true either way.
        /// </summary>
        protected bool UpdateDllInfo(DataTable dtLastDllInfo, DataTable dtCurrentDllInfo)
        {

            foreach (DataRow dr in dtCurrentDllInfo.Rows)
            {
                string sFilter = "DESCR='" + dr["DLL_NAME"].ToString().Trim() + "'";
                DataView dvDllInfo = new DataView(dtLastDllInfo, sFilter, null, DataViewRowState.CurrentRows);
                DateTime dtUpdate = Convert.ToDateTime(dr["MODIFY_DATE"]);

                if (dvDllInfo.Count > 0)
                {
                    Dictionary<string, object> htValue = new Dictionary<string, object>();
                    Dictionary<string, object> htWhere = new Dictionary<string, object>();
                    htValue.Add("VALUE", dtUpdate);
                    htValue.Add("MEMO", dr["DLL_FULL_NAME"].ToString().Trim());

                    // Gets PARAM from the file name by stripping the prefix and then the ".dll"
                    // ending. For example, prefix + "eLeave.dll" becomes "eLeave". The main
                    // assembly leaves just "dll" once the prefix is stripped, and is given the
                    // eSolution name.
                    string sApplicationName = dr["DLL_NAME"].ToString().Trim().Replace(DllNameList.dllPrefixForReplace, "");

                    if (sApplicationName.ToUpper() == "DLL")
                        sApplicationName = AppNameList.eSolution;
                    else
                        sApplicationName = sApplicationName.Substring(0, sApplicationName.ToUpper().IndexOf(".DLL"));

                    htWhere.Add("PARAM", sApplicationName);
                    htWhere.Add("DESCR", dr["DLL_NAME"].ToString().Trim());
                    htWhere.Add("CATEGORY", "DLLInfo");
                    bResult = adpWriter.DoUpdate(ref AdsSysConn, false, "E_SETUP0", htValue, htWhere);
                    if (!bResult)
                        sErrMsg += adpWriter.ErrMsg;
                }
                else
                {
                    Dictionary<string, object> htValue = new Dictionary<string, object>();
                    htValue.Add("VALUE", dtUpdate);
                    htValue.Add("MEMO", dr["DLL_FULL_NAME"].ToString().Trim());
                    htValue.Add("DESCR", dr["DLL_NAME"].ToString().Trim());


                    string sApplicationName = dr["DLL_NAME"].ToString().Trim().Replace(DllNameList.dllPrefixForReplace, "");

                    if (sApplicationName.ToUpper() == "DLL")
                        sApplicationName = AppNameList.eSolution;
                    else
                        sApplicationName = sApplicationName.Substring(0, sApplicationName.ToUpper().IndexOf(".DLL"));

                    htValue.Add("PARAM", sApplicationName);
                    htValue.Add("CATEGORY", "DLLInfo");
                    bResult = adpWriter.DoInsert(ref AdsSysConn, false, "E_SETUP0", htValue);
                    if (!bResult)
                        sErrMsg += adpWriter.ErrMsg;
                }
            }

            return true;
        }

        /// <summary>
        /// Gathers the current assemblies from bin: every *.dll whose name contains the product
        /// prefix, ignoring case, with its name, full path and LastWriteTime. It then rebuilds the
        /// list to hold only the main assembly plus one entry for each application enabled in
        /// E_SETUP0, in the order those rows are sorted. Errors go into sErrMsg.
        /// </summary>
        protected DataTable GetDllInfo(string sTblName)
        {
            DateTime dtTime = DateTime.Today;
            DataTable dtCloneDllInfo = new DataTable(sTblName);
            dtCloneDllInfo.Columns.Add(new DataColumn("DLL_NAME"));
            dtCloneDllInfo.Columns.Add(new DataColumn("DLL_FULL_NAME"));
            dtCloneDllInfo.Columns.Add(new DataColumn("MODIFY_DATE"));
            

            try
            {
                DirectoryInfo di = new DirectoryInfo(Server.MapPath("~/bin"));

                // A missing bin folder returns the empty table at once, and the message in sErrMsg
                // makes the caller stop.
                if (!di.Exists)
                {
                    sErrMsg = "Given directory can not found. " + Server.MapPath("~/bin");
                    return dtCloneDllInfo;
                }

                // This pattern will find all of the files that end with .dll
                FileInfo[] fileList = di.GetFiles("*.dll", SearchOption.TopDirectoryOnly);

                for (int i = 0; i < fileList.Length; i++)
                {
                    if (!fileList[i].Name.ToUpper().Contains("LORREREX.ESOLUTION"))
                        continue;

                    DataRow dr = dtCloneDllInfo.NewRow();

                    dr["DLL_NAME"] = fileList[i].Name;
                    dr["DLL_FULL_NAME"] = fileList[i].FullName;
                    dr["MODIFY_DATE"] = fileList[i].LastWriteTime;
                    dtCloneDllInfo.Rows.Add(dr);
                }


            }
            catch (Exception x)
            {
                sErrMsg = x.ToString(); 
            }


            // get the running applications and its version..
            bResult = GetParamInfo("dtEApplication", "System", null, null, "T");
            if (!bResult)
            {
                MsgBox.ErrPrompt(this, sErrMsg);
            }

            DataTable dtEApplication = AdsSysConn.dbDataSet.Tables["dtEApplication"];
            // The file list is copied before Clear so the copy can be searched while the original
            // table is refilled with only the wanted rows.
            DataTable dtClonev2 = dtCloneDllInfo.Copy();

            dtCloneDllInfo.Clear();

            // The main assembly, when it is present, always becomes the first row.
            string sFilter = "DLL_NAME='Lorrerex.eSolution.dll'";
            DataView dvResult = new DataView(dtClonev2, sFilter, null, DataViewRowState.CurrentRows);
            if (dvResult.Count > 0)
            {
                DataRow addRow = dtCloneDllInfo.NewRow();
                addRow["DLL_FULL_NAME"] = dvResult[0]["DLL_FULL_NAME"];
                addRow["DLL_NAME"] = dvResult[0]["DLL_NAME"];
                addRow["MODIFY_DATE"] = dvResult[0]["MODIFY_DATE"];
                dtCloneDllInfo.Rows.Add(addRow);
            }

            
            foreach (DataRow dr1 in dtEApplication.Rows)
            {
                string sSearchDLL = string.Empty;

              // An application whose PARAM has no case here, such as eSolution or TimeSheet,
              // leaves the search name empty. It then matches no file and adds no row.
              switch (dr1["PARAM"].ToString().Trim())
                    {                                         
                        case "eLeave":
                            sSearchDLL = DllNameList.eLeave;
                            break;
                        case "ePaySlip":
                            sSearchDLL = DllNameList.ePaySlip;
                            break;
                        case "eAttendance":
                            sSearchDLL = DllNameList.eAttendance;
                            break;
                        case "eTimeClock":
                            sSearchDLL = DllNameList.eTimeClock;
                            break;
                        case "eAppraisal":
                            sSearchDLL = DllNameList.eAppraisal;
                            break;
                        case "eHR":
                            sSearchDLL = DllNameList.eHR;
                            break;
                        case "eClaim":
                            sSearchDLL = DllNameList.eClaim;
                            break;
                        case "eTraining":
                            sSearchDLL = DllNameList.eTraining;
                            break;
                        case "eCasualLabor":
                            sSearchDLL = DllNameList.eCasualLabor;
                            break;
                        case "eRecruit":
                            sSearchDLL = DllNameList.eRecruit;
                            break;
                        case "eFlow":
                            sSearchDLL = DllNameList.eFlow;
                            break;
                        case "eJob":
                            sSearchDLL = DllNameList.eJob;
                            break;
                        case "eMealTracking":
                            sSearchDLL = DllNameList.eMealTracking;
                            break;
                        case "eTransfer":
                            sSearchDLL = DllNameList.eTransfer;
                            break;
                        case "eUniform":
                            sSearchDLL = DllNameList.eUniform;
                            break;
                }             

                sFilter = "DLL_NAME='" + sSearchDLL + "'";
                dvResult = new DataView(dtClonev2, sFilter, null, DataViewRowState.CurrentRows);

                if (dvResult.Count > 0)
                {
                    DataRow addRow = dtCloneDllInfo.NewRow();
                    addRow["DLL_FULL_NAME"] = dvResult[0]["DLL_FULL_NAME"];
                    addRow["DLL_NAME"] = dvResult[0]["DLL_NAME"];
                    addRow["MODIFY_DATE"] = dvResult[0]["MODIFY_DATE"];
                    dtCloneDllInfo.Rows.Add(addRow);
                }
            }

            return dtCloneDllInfo;
        }
    }
}
