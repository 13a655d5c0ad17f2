/*
 * Runs maintenance scripts against one or more company databases picked in a check box list. It
 * builds its menu of scripts from an XML linkage file plus the entries of the zip archives named
 * in the ApplicationList setting. A selection marked as a module runs one named zip entry on every
 * selected company in a single request. Any other selection is queued in a DataTable kept in
 * ViewState, and each button postback runs only the next pending company and script pair. Every
 * execution appends a block to a shared text log, which is shown again after each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Data;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Web.Base {
    public partial class BaseMaintainData : System.Web.UI.Page {
        /// <summary>
        /// Holds the queue of company and script pairs across postbacks; because it lives in
        /// ViewState it survives only while the user stays on this page, and it is null whenever no
        /// run is in progress.
        /// </summary>
        private DataTable DataToProcess {
            get { return (DataTable)this.ViewState["DATA_PROCESS"]; }
            set { this.ViewState["DATA_PROCESS"] = value; }
        }

        /// <summary>
        /// Physical folder holding the module zip archives that are opened both when listing
        /// scripts and when running a module.
        /// </summary>
        public string ModulePath {
            get { return Server.MapPath("~/Maintain/Script/"); }
        }

        public string LogFilePath {
            get { return Server.MapPath("~/Maintain/Log/"); }
        }

        /// <summary>
        /// Single log file shared by every run; LogFile appends to it and BindLogHistory reads it
        /// back.
        /// </summary>
        public string LogFileFullPath {
            get { return LogFilePath + "Log.txt"; }
        }

        protected void Page_Load(object sender, EventArgs e) {
            // Registers the DataList for asynchronous postbacks so its events refresh the
            // UpdatePanel instead of the whole page.
            ScritpManager1.RegisterAsyncPostBackControl(dlDbScriptInfo);

            if (!IsPostBack) {
                this.divInput.Visible = true;
                this.divDisplay.Visible = true;
                this.lblDbScriptRunOn.Visible = false;

                // Order matters: the second list is filled from the first list's selected text,
                // and BindData reads both selections.
                this.FillDdlDataLinkage();
                this.FillDdlDataLinkage2();
                this.FillChkCompany();
                BindData();
                BindLogHistory();
            }
        }

        protected void btnRunScript_Click(object sender, EventArgs e) {
            dvErr.InnerText = "";
            // FillDdlDataLinkage prefixes module values with "<>", so this test picks the
            // single-request module path.
            if (ddlDataLinkage.SelectedValue.Contains("<>"))//process module
            {
                if (!string.IsNullOrEmpty(ddlDataLinkage2.SelectedValue.Trim())) {
                    string cmd = "";
                    string moduleName = ddlDataLinkage.SelectedItem != null ? ddlDataLinkage.SelectedItem.Text.Trim() : "";
                    string commandFileName = ddlDataLinkage2.SelectedValue.Trim();

                    // Only the first group returned for the archive is searched; the entry whose
                    // name equals the second selection, ignoring case, supplies the command text,
                    // and if several match the last one wins.
                    Dictionary<string, List<FileEntity>> contents = FileUtil.GetZipFilesInfo(ModulePath, moduleName + ".zip", EncryptUtil.AesDecrypt(""));
                    if (contents.Any()) {
                        List<FileEntity> files = contents.First().Value;
                        foreach (FileEntity file in files) {
                            if (file.FileName.ToLower().Trim().Equals(commandFileName.ToLower().Trim()))
                                cmd = System.Text.Encoding.UTF8.GetString(file.Content);
                        }
                    }

                    string errorMsg = "";
                    if (!string.IsNullOrEmpty(cmd)) {
                        // The same command runs on every checked company in turn; errorMsg is
                        // replaced on each pass, and LogFile may overwrite it with an exception
                        // text, so dvErr ends up showing the latest non-empty error.
                        foreach (ListItem item in chkblCompany.Items) {
                            if (!item.Selected) continue;

                            CredentialToken credentialToken = Credential(item.Value.Trim());

                            MaintainHandler maintainHandler = new MaintainHandler(credentialToken);
                            object o = maintainHandler.ExecuteNonQuery(cmd);
                            errorMsg = maintainHandler.ErrMsg;

                            LogFile(moduleName + ".zip[" + commandFileName + "]", item.Value.Trim(), ref errorMsg);
                            if (!string.IsNullOrEmpty(errorMsg))
                                dvErr.InnerText = errorMsg;
                        }
                    }
                }
                // The module path returns here, so none of the queue state below is touched.
                BindLogHistory();
                return;
            }

            string dataLinkageType = ddlDataLinkage.SelectedValue.Trim();
            // Disables the button and shows the running indicator; both are restored only when the
            // queue finishes or a script fails.
            btnRunScript.Enabled = false;
            lblDbScriptRunOn.Visible = true;
            valSelectedCompany.Visible = true;
            hidRowIndex.Value = "1";

            bool isSuccessfullyExecuted = true;
            // The queue is built only on the first click of a run; later postbacks reuse the rows
            // already in ViewState.
            if (DataToProcess == null) {
                DataTable dt = new DataTable();
                dt.Columns.Add("INDEX");
                dt.Columns.Add("COMPANY");
                dt.Columns.Add("PATH");
                dt.Columns.Add("IS_PROCESSED");

                // Makes one row per selected company and checked script, companies in the outer
                // loop. With companies A and B and scripts checked at positions 0 and 2, the queue
                // is (0,A),(2,A),(0,B),(2,B).
                foreach (ListItem selectedItem in chkblCompany.Items) {
                    if (!selectedItem.Selected) continue;

                    int index = 0;
                    foreach (DataListItem item in dlDbScriptInfo.Items) {
                        var chkSelect = (CheckBox)item.FindControl("chkSelect");
                        var lblPath = (Label)item.FindControl("lblPath");

                        if (chkSelect != null
                            && lblPath != null
                            && chkSelect.Checked) {
                            var row = dt.NewRow();
                            row["INDEX"] = index;
                            row["COMPANY"] = selectedItem.Value.Trim();
                            row["PATH"] = lblPath.Text.Trim();
                            dt.Rows.Add(row);
                        }
                        // Counts every DataList item, checked or not, so INDEX is the item's
                        // position and can be used later to find its status label.
                        index++;
                    }
                }
                DataToProcess = dt;
            }

            if (DataToProcess != null) {
                foreach (DataRow dr in DataToProcess.Rows) {
                    var isProcessed = dr["IS_PROCESSED"].ToString().Trim();
                    // Rows already marked "1" are passed over, so the loop resumes at the first
                    // unfinished pair.
                    if (isProcessed.Equals("1")) continue;

                    int index = int.Parse(dr["INDEX"].ToString());
                    string company = dr["COMPANY"].ToString().Trim();
                    string path = dr["PATH"].ToString().Trim();
                    string resultMsg = "Success!";

                    CredentialToken credentialToken = Credential(company);
                    MaintainHandler maintainHandler = new MaintainHandler(credentialToken);

                    var serverPath = Server.MapPath(path);
                    var fileExt = Path.GetExtension(serverPath).ToLower();
                    var filePath = Path.GetDirectoryName(serverPath);
                    var fileName = Path.GetFileName(serverPath);
                    string errorMsg = "";

                    object o;
                    // When CheckCountry rejects the selection, the row is marked done and reported
                    // as skipped without any script being run.
                    if (maintainHandler.CheckCountry(dataLinkageType)) {
                        if (fileExt.Equals(".zip")) {
                            // Every entry of the archive's first group is executed in order and
                            // logged separately, under the archive name followed by the entry name
                            // in brackets.
                            Dictionary<string, List<FileEntity>> contents = FileUtil.GetZipFilesInfo(filePath, fileName, EncryptUtil.AesDecrypt(""));
                            if (contents.Any()) {
                                List<FileEntity> files = contents.First().Value;
                                foreach (FileEntity file in files) {
                                    string cmd = System.Text.Encoding.UTF8.GetString(file.Content);
                                    o = maintainHandler.ExecuteNonQuery(cmd);
                                    errorMsg = maintainHandler.ErrMsg;

                                    LogFile(fileName + "[" + file.FileName + "]", company, ref errorMsg);
                                }
                            }
                        }
                        else {
                            using (StreamReader sr = File.OpenText(serverPath)) {
                                string cmd = sr.ReadToEnd();
                                o = maintainHandler.ExecuteNonQuery(cmd);
                            }
                            errorMsg = maintainHandler.ErrMsg;
                            LogFile(fileName, company, ref errorMsg);
                        }

                        // The row's outcome is judged from ErrMsg as it stands after all of its
                        // commands have run.
                        if (string.IsNullOrEmpty(maintainHandler.ErrMsg)) {
                            dr["IS_PROCESSED"] = "1";
                        }
                        else {
                            // A failure clears isSuccessfullyExecuted, which later ends the whole
                            // run and drops the remaining queue.
                            dr["IS_PROCESSED"] = "0";
                            resultMsg = "Fail!";
                            isSuccessfullyExecuted = false;
                            dvErr.InnerText = string.IsNullOrEmpty(maintainHandler.ErrMsg)
                                              ? ""
                                              : maintainHandler.ErrMsg;
                        }
                    }
                    else {
                        dr["IS_PROCESSED"] = "1";
                        resultMsg = "Skipped !!!.";
                    }

                    Label lblStatus = (Label)dlDbScriptInfo.Items[index].FindControl("lblStatus");
                    if (lblStatus != null) {
                        // Appends rather than replaces, so one script's label collects a bracketed
                        // result for each company, e.g. "[A : Success!] [B : Fail!]".
                        lblStatus.Text = lblStatus.Text + " [" + company + " : " + resultMsg + "]";

                    }
                    valSelectedCompany.Text = company;
                    upDbScriptInfo.Update();

                    // Only one pending row is handled per request; the next row waits for the next
                    // postback of this handler.
                    break;
                }
            }

            // Defaults to true so that an absent queue counts as finished and the page controls
            // are reset.
            var isAllCompanyProcessed = true;
            if (DataToProcess != null) {
                isAllCompanyProcessed = DataToProcess.Rows.Cast<DataRow>().All(dr => dr["IS_PROCESSED"].ToString().Trim().Equals("1"));
            }

            // Ends the run either when every row is done or right after a failure; clearing
            // DataToProcess means the next click rebuilds the queue from the current selections.
            if (isAllCompanyProcessed || !isSuccessfullyExecuted) {
                hidRowIndex.Value = "";
                DataToProcess = null;

                lblDbScriptRunOn.Visible = false;
                valSelectedCompany.Visible = false;
                btnRunScript.Enabled = true;
            }

            BindLogHistory();
        }

        public void dlDbScriptInfo_ItemCommand(object source, DataListCommandEventArgs e) {

        }

        /// <summary>
        /// Pre-checks the checkbox in each bound item, so all listed scripts are selected by
        /// default.
        /// </summary>
        protected void dlDbScriptInfo_ItemDataBound(object sender, DataListItemEventArgs e) {
            var chkSelectAll = (CheckBox)e.Item.FindControl("chkSelectAll");
            var chkSelect = (CheckBox)e.Item.FindControl("chkSelect");

            if (chkSelectAll != null) {
                chkSelectAll.Checked = true;
            }
            else if (chkSelect != null) {
                chkSelect.Checked = true;
            }
        }

        /// <summary>
        /// Refilling the second list changes its selection, so the DataList is rebound afterwards.
        /// </summary>
        protected void ddlDataLinkage_SelectedIndexChanged(object sender, EventArgs e) {
            FillDdlDataLinkage2();
            BindData();
        }

        protected void ddlDataLinkage2_SelectedIndexChanged(object sender, EventArgs e) {
            BindData();
        }

        /// <summary>
        /// Rebuilds the log view on each call by adding every log line followed by a line break to
        /// InnerHtml; any exception while reading is ignored, leaving the view partly filled or
        /// empty.
        /// </summary>
        private void BindLogHistory() {
            dvLog.InnerText = "";
            try {
                if (File.Exists(LogFileFullPath)) {
                    IEnumerable<string> logs = File.ReadLines(LogFileFullPath);
                    foreach (var log in logs) {
                        dvLog.InnerHtml = dvLog.InnerHtml + log.ToString() + " <br />";
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Appends a five-line block for one execution. errorMsg is passed by reference: it chooses
        /// between "Success" and "Fail - ..." in the note, and it is replaced with the exception
        /// text when the log file cannot be created or written, which callers then show as the
        /// error.
        /// </summary>
        private void LogFile(string executedFileName, string company, ref string errorMsg) {
            bool canWrite = false;

            // If path does not exist
            if (!Directory.Exists(LogFilePath))
                Directory.CreateDirectory(LogFilePath);

            // If file does not exist
            if (!File.Exists(LogFileFullPath)) {
                try {
                    File.Create(LogFileFullPath).Close();

                    canWrite = true;
                }
                catch (Exception ex) {
                    canWrite = false;
                    errorMsg = ex.ToString();
                }
            }
            else {
                canWrite = true;
            }

            if (canWrite) {
                StreamWriter sw = File.AppendText(LogFileFullPath);
                try {
                    string logInfo = string.IsNullOrEmpty(errorMsg) ? "Success" : ("Fail - " + errorMsg);
                    sw.WriteLine("Filename : " + executedFileName);
                    sw.WriteLine("DB : " + company);
                    // Only the date is written, so entries from the same day cannot be ordered by
                    // this field.
                    sw.WriteLine("Datetime : " + DateTime.Now.ToString("yyyy-MM-dd"));
                    sw.WriteLine("Note : " + logInfo);
                    sw.WriteLine("-------------------------------------------------------");
                }
                catch (Exception ex) {
                    errorMsg = ex.ToString();
                }

                if (sw != null)
                    sw.Close();
            }
        }

        /// <summary>
        /// Lists companies for the Country and Group request values using a root credential, and
        /// shows the handler's error message in a prompt when the lookup fails.
        /// </summary>
        private void FillChkCompany() {
            CredentialToken credential = new CredentialToken { IsRoot = true };
            var result = new CompanyHandler(credential)
                .Get(Request["Country"], Request["Group"]);

            if (!result.Success)
                MsgBox.Prompt(this.Page, result.ErrMsg);
            else {
                if (result.Companies.Count > 0)
                    chkblCompany.Items.AddRange(result.Companies.Select(m => new ListItem {
                        Text = m.Name,
                        Value = m.Code,
                    }).ToArray());

                // The configured default company is pre-selected only when it is among the listed
                // codes; otherwise nothing starts out checked.
                var defCom = ConfigUtil.Key("DefaultCompany");
                if (!string.IsNullOrEmpty(defCom)) {
                    if (chkblCompany.Items.FindByValue(defCom) != null)
                        chkblCompany.Items.FindByValue(defCom).Selected = true;
                }
            }
        }

        /// <summary>
        /// Adds one entry per distinct MAIN_DATA and IS_MODULE pair. The text is always the plain
        /// name, while module entries get a value such as "&lt;&gt;X", which is what
        /// btnRunScript_Click tests for.
        /// </summary>
        private void FillDdlDataLinkage() {
            ddlDataLinkage.Items.Clear();

            DataTable dtData = GetLinkageData();

            var distinctValues = new DataView(dtData).ToTable(true, "MAIN_DATA", "IS_MODULE");
            if (distinctValues.Rows.Count > 0) {
                foreach (DataRow dr in distinctValues.Rows) {
                    string mainData = dr["IS_MODULE"].ToString().Trim().Equals("1")
                                      ? "<>" + dr["MAIN_DATA"].ToString().Trim()
                                      : dr["MAIN_DATA"].ToString().Trim();
                    ddlDataLinkage.Items.Add(new ListItem(dr["MAIN_DATA"].ToString().Trim(), mainData));
                }
            }
        }

        private void FillDdlDataLinkage2() {
            ddlDataLinkage2.Items.Clear();

            DataTable dtData = GetLinkageData();

            string mainDataValue = ddlDataLinkage.SelectedItem != null ? ddlDataLinkage.SelectedItem.Text.Trim() : "";
            // Filters by the first list's text, not its value, so module entries match without
            // their "<>" prefix; single quotes are doubled to keep the DataTable filter expression
            // valid.
            var results = dtData.Select("MAIN_DATA = '" + mainDataValue.Replace("'", "''") + "'");
            // CopyToDataTable throws when given no rows, so it is called only after a match is
            // found.
            if (results.Any()) {
                DataTable dtFilter = results.CopyToDataTable();

                var distinctValues = new DataView(dtFilter).ToTable(true, "SUB_DATA");
                if (distinctValues.Rows.Count > 0) {
                    foreach (DataRow dr in distinctValues.Rows) {
                        ddlDataLinkage2.Items.Add(new ListItem(dr["SUB_DATA"].ToString().Trim(), dr["SUB_DATA"].ToString().Trim()));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt from disk on every call. XML rows leave IS_MODULE unset, while each entry of
        /// every ApplicationList archive becomes a row with the archive name as MAIN_DATA, the
        /// entry name as SUB_DATA and IS_MODULE "1".
        /// </summary>
        private DataTable GetLinkageData() {

            var maintainPath = Server.MapPath("~/Maintain/");
            var xmlFileName = maintainPath + "MaintainDataLinkage.xml";

            DataTable dt = new DataTable();
            dt.Columns.Add("MAIN_DATA");
            dt.Columns.Add("SUB_DATA");
            dt.Columns.Add("RELATIVE_PATH");
            dt.Columns.Add("FILE_DESC");
            dt.Columns.Add("IS_MODULE");

            if (Directory.Exists(maintainPath) && File.Exists(xmlFileName)) {
                // Credential("") yields a token with an empty company, used here only to load the
                // XML file.
                MaintainManager manager = new MaintainManager(Credential(""));
                string error = "";
                MaintainDataItem maintain = manager.LoadMaintainDataItem(xmlFileName, ref error);

                if (maintain != null) {
                    foreach (LinkageDataItem item in maintain.LinkageDataItems) {
                        DataRow dr = dt.NewRow();
                        dr["MAIN_DATA"] = item.ScriptType != null ? item.ScriptType.Trim() : item.ScriptType;
                        dr["SUB_DATA"] = item.ScriptType2 != null ? item.ScriptType2.Trim() : item.ScriptType2;
                        dr["RELATIVE_PATH"] = item.RelativePath != null ? item.RelativePath.Trim() : item.RelativePath;
                        dr["FILE_DESC"] = item.FileDescription;

                        dt.Rows.Add(dr);
                    }
                }
            }
            // The comma-separated setting is split without trimming, so every name is used exactly
            // as written, spaces included.
            string[] dbModules = ConfigUtil.Key("ApplicationList").Split(',');
            var applicationList = dbModules.ToList();
            if (applicationList.Any()) {
                foreach (var module in applicationList) {
                    var contents = FileUtil.GetZipFilesInfo(ModulePath, module + ".zip", EncryptUtil.AesDecrypt(""));
                    if (contents.Any()) {
                        List<FileEntity> files = contents.First().Value;
                        foreach (FileEntity file in files) {
                            DataRow dr = dt.NewRow();
                            dr["MAIN_DATA"] = module;
                            dr["SUB_DATA"] = file.FileName;
                            dr["IS_MODULE"] = "1";
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Binds the scripts matching both selections; with no second selection only rows whose
        /// SUB_DATA is null or empty match. When nothing matches, the list is bound to null and
        /// shows no items.
        /// </summary>
        private void BindData() {
            DataTable dt = null;

            if (!string.IsNullOrEmpty(ddlDataLinkage.SelectedValue)) {
                DataTable dtData = GetLinkageData();

                // The filter expression treats the null check and the empty string check as
                // alternatives, which covers XML rows that leave SUB_DATA null or empty.
                string condSQL = "SUB_DATA is null or SUB_DATA = ''";
                if (!string.IsNullOrEmpty(ddlDataLinkage2.SelectedValue.Trim()))
                    condSQL = "SUB_DATA = '" + ddlDataLinkage2.SelectedValue.Trim().Replace("'", "''") + "'";

                var results = dtData.Select("MAIN_DATA = '" + ddlDataLinkage.SelectedValue.Trim().Replace("'", "''") + "' AND " + condSQL);

                if (results.Any())
                    dt = results.CopyToDataTable();
            }

            dlDbScriptInfo.DataSource = dt;
            dlDbScriptInfo.DataBind();
        }

        /// <summary>
        /// Builds a fresh token for the given company code with fixed login, role and module
        /// values. Period joins the year to an unpadded month, so month 3 adds "3" and month 11
        /// adds "11" after the year digits.
        /// </summary>
        protected CredentialToken Credential(string company) {
            return new CredentialToken {
                Company = company,
                LoginId = "admin",
                Role = "admin",
                Period = (DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString()),
                Module = "System"
            };
        }
    }
}
