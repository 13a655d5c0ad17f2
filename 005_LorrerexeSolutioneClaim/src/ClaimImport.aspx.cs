/*
 * Lets a user upload an Excel workbook of claims, preview each sheet against its claim-code
 * template, and then import the rows into the MEDICAL table. btnUpload_Click checks the file,
 * Upload saves it under the Doc folder, and Preview reads it back to build one grid per sheet and
 * collect validation messages. btnImport_Click calls Import, which checks that the posted path
 * still matches the one kept in ViewState and reads the saved file again. Import then checks the
 * approval setup of every sheet, gives each sheet one new transaction number, and runs
 * ProcessImportClaim before inserting each row. Each button opens the shared DbConn with OpenDB,
 * passes it by ref to every adapter call, and closes it with CloseDB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    /// <summary>
    /// Code-behind for the claim import page; DbConn, OpenDB, CloseDB and the session objects are
    /// not declared here, so they come from BasePage.
    /// </summary>
    public class ClaimImport : BasePage
    {
        #region "Controls"

        protected HtmlForm form1;
        protected HiddenField hidFilePath;
        protected ucPageNavigation ucPageNavigation1;
        protected Label lblTitle;
        protected HtmlTable tbUpload;
        protected FileUpload txtUpload;
        protected Button btnUpload;
        protected HtmlTable tbImport;
        protected Button btnImport;
        protected Label lblErrorMsg;
        protected HtmlGenericControl divPreview;

        #endregion

        #region "Property"

        /// <summary>
        /// The claim template table is loaded on first access and cached in ViewState, so later
        /// postbacks read it from ViewState without another query; the first access happens inside
        /// Preview or Import, after OpenDB has run.
        /// </summary>
        private DataTable ClaimTemplate
        {
            get
            {
                if (ViewState["VsClaimTemplate"] == null)
                {
                    // The DataTable is stored in ViewState, so it is serialized into the page and
                    // is posted back with every request.
                    var clmTmpl = new ClaimTemplateAdapter().GetClaimTemplate(ref DbConn);
                    ViewState.Add("VsClaimTemplate", clmTmpl);
                    return clmTmpl;
                }

                return (DataTable) ViewState["VsClaimTemplate"];
            }
        }

        #endregion

        #region "Form Events"

        /// <summary>
        /// Runs on every request, postbacks included, so neither the upload step nor the import
        /// step is served from the browser cache.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            WebHelper.DisableBrowserCache();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Second step of the page: imports the file saved by the earlier upload postback and then
        /// sends the user back to ClaimList.
        /// </summary>
        protected void btnImport_Click(object sender, EventArgs e)
        {
            // An empty hidden path means no upload happened in this page's life, or Reset has
            // already cleared it, so the page just goes back to the upload view.
            if (string.IsNullOrEmpty(hidFilePath.Value))
            {
                Reset();
                return;
            }

            OpenDB();

            // Import shows its own specific message on most failures; this generic prompt and
            // Reset also cover the approval-flow failures, where Import returns false without
            // resetting.
            bool success = Import();
            if (!success)
            {
                CloseDB();
                MsgBox.MsgPrompt(Page, "Error Caught : Import Record");
                Reset();
                return;
            }

            // The connection is closed before the success prompt, so both branches release it
            // before any UI work.
            CloseDB();

            MsgBox.MsgPrompt(Page, "Record Imported Successfully.");
            Reset();

            // The role query value is URL-encoded for the query string and then JavaScript-escaped
            // because it sits inside a single-quoted script literal; a missing role becomes an
            // empty value, giving "ClaimList.aspx?role=".
            string script = "window.location.href='ClaimList.aspx?role=" +
                            HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(this.Request.Params["role"] ?? string.Empty)) + "';";
            // The redirect is a startup script rather than Response.Redirect, so the success
            // prompt registered just above is still rendered before the browser navigates.
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof (System.Web.UI.Page),
                                                              "ClaimImportRedirectScript", script, true);
        }

        /// <summary>
        /// First step of the page: checks the posted file's name, extension and size before
        /// anything touches the disk or the database.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            int iFileSize = txtUpload.PostedFile.ContentLength;
            string sFileFullName = txtUpload.PostedFile.FileName.Trim();
            // Path.GetExtension returns an empty string for an empty name, so this line runs
            // safely before the emptiness check below.
            string sFileExtension = Path.GetExtension(sFileFullName);

            if (string.IsNullOrEmpty(sFileFullName))
            {
                MsgBox.MsgPrompt(Page, "Please input file.");
                return;
            }

            // Only .xls and .xlsx get past this point, in any letter case, so the extension passed
            // to Upload always picks one of these two formats for ImportHelper.
            if (!sFileExtension.EqualsIgnoreCase(".xls") && !sFileExtension.EqualsIgnoreCase(".xlsx"))
            {
                MsgBox.MsgPrompt(Page, "Please input excel file only.");
                return;
            }

            // The limit is 1,048,576 bytes; a file of exactly that size passes because the check
            // is strictly greater-than.
            if (iFileSize > 1024 * 1024)
            {
                MsgBox.MsgPrompt(Page, "Max length of file exceeded (max size allowed: 1 Mbyte). Please attach another file.");
                return;
            }

            OpenDB();

            Upload(sFileExtension);

            CloseDB();
        }

        #endregion

        #region "Utility Methods"

        /// <summary>
        /// Returns the page to the upload view. A non-empty message keeps divPreview visible so
        /// lblErrorMsg can show it, and any grids Preview added earlier in the same request stay on
        /// screen beside it.
        /// </summary>
        private void Reset(string message = "")
        {
            tbUpload.Visible = true;
            tbImport.Visible = false;
            divPreview.Visible = !string.IsNullOrEmpty(message);

            // Clearing the path means a later Import click with no new upload goes straight back
            // to Reset in btnImport_Click.
            hidFilePath.Value = string.Empty;
            lblTitle.Text = "Upload Excel";
            lblErrorMsg.Text = message;
        }

        /// <summary>
        /// Returns true only when every sheet passed validation and every row was processed and
        /// inserted. On a row failure it deletes the rows of the sheets that were already finished
        /// before it returns false.
        /// </summary>
        private bool Import()
        {
            // The hidden field comes back from the client, so it must match the path kept in
            // ViewState by Upload, compared ordinally; any difference stops the import.
            if (!string.Equals(hidFilePath.Value, ViewState["VsFilePath"] as string, StringComparison.Ordinal))
            {
                Reset();
                return false;
            }

            string sFileExtension = Path.GetExtension(hidFilePath.Value);
            string sErrorMsg = string.Empty;
            string sClaimCode = string.Empty;
            string invalidMsg = string.Empty;

            // The workbook is read again from the saved file, because nothing from the preview is
            // kept between postbacks except the path.
            DataSet dsData = ImportHelper.GetDataSet(sFileExtension, hidFilePath.Value, ref sErrorMsg);
            if (dsData == null)
            {
                MsgBox.MsgPrompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", sErrorMsg));
                Reset();
                return false;
            }

            // isFilter is false here, so the rows carry every template column, including those
            // hidden in the preview. The fourth argument is the one GetTemplateDataSet fills with
            // invalid date and number messages, which is why it lands in sClaimCode.
            DataSet dsTemplate = GetTemplateDataSet(dsData, ref sErrorMsg, ref sClaimCode, false);
            if (dsTemplate == null || dsTemplate.Tables.Count == 0)
            {
                MsgBox.MsgPrompt(Page, !string.IsNullOrEmpty(sErrorMsg) ? sErrorMsg : "No record found.");
                Reset();
                return false;
            }

            // invalidMsg is never filled in this method because the required-field check runs only
            // in Preview. In practice this branch fires on the date and number messages returned
            // through sClaimCode.
            if (!string.IsNullOrEmpty(sClaimCode) || !string.IsNullOrEmpty(invalidMsg))
            {
                string msg = !string.IsNullOrEmpty(sClaimCode) ? (sClaimCode + "<br/>" + invalidMsg) : invalidMsg;

                MsgBox.MsgPrompt(Page,
                                 string.Format("Error Caught when {0} : {1}", "preview records",
                                               "Please update the following record(s)."));
                Reset(msg);
                return false;
            }

            ClaimProvider provider = new ClaimProvider();
            List<string> transNos = new List<string>();

            // Every sheet's approval setup is checked before any row is written, so a setup
            // problem on a later sheet stops the import before the database changes.
            foreach (DataTable dtCheck in dsTemplate.Tables)
            {
                if (!Validate(LoginSession.EmpNo, dtCheck.TableName))
                {
                    return false;
                }
            }

            foreach (DataTable dtData in dsTemplate.Tables)
            {
                string sEmpNo = LoginSession.EmpNo;
                string sClmCode = dtData.TableName;

                bool blnValid = Validate(sEmpNo, sClmCode);
                if (blnValid == false)
                {
                    return false;
                }

                // InitTransactions changes dtData in place and returns the same table, so the
                // columns and values it adds are also in the insert built from dtData below.
                DataTable dtTransaction = InitTransactions(dtData, sEmpNo, sClmCode);

                // All rows of a sheet share one transaction number, so the batch takes it from the
                // first row.
                ClaimCardBatchItem enter = new ClaimCardBatchItem
                                               {
                                                   Emp_No = sEmpNo,
                                                   Claim_Code = sClmCode,
                                                   Trans_No = dtTransaction.Rows[0]["TRANS_NO"].ToString().Trim(),
                                                   ClaimCards = dtTransaction.ToCollection<ClaimCardItem>()
                                               };

                foreach (ClaimCardItem item in enter.ClaimCards)
                {
                    // Each card is filled with its claim-code details before any row is processed.
                    provider.SetClaimCodeInfo(ref DbConn, item);
                }

                for (int i = 0; i < dtTransaction.Rows.Count; i++)
                {
                    #region "Generate object and save data"

                    var dataRow = dtTransaction.Rows[i];
                    ClaimImportItem voucher = new ClaimImportItem
                                                  {
                                                      EmpNo = enter.Emp_No,
                                                      TransNo = enter.Trans_No,
                                                      ClaimCode = enter.Claim_Code,
                                                      SubClaim =
                                                          dtTransaction.Columns.Contains("SUBCODE")
                                                              ? dataRow["SUBCODE"].ToString().Trim()
                                                              : string.Empty,
                                                      ReceiptNo =
                                                          dtTransaction.Columns.Contains("BILL_NO")
                                                              ? dataRow["BILL_NO"].ToString().Trim()
                                                              : string.Empty,
                                                      ReceiptDate =
                                                          dtTransaction.Columns.Contains("MEDICAL_DATE")
                                                              ? dataRow["MEDICAL_DATE"].ToString().Trim()
                                                              : string.Empty,
                                                      ReceiptAmount =
                                                          dtTransaction.Columns.Contains("CURRENCY1")
                                                              ? dataRow["CURRENCY1"].ToString().Trim()
                                                              : string.Empty
                                                  };

                    // ProcessImportClaim gets the whole sheet's view plus the index of the current
                    // row; the row is inserted only when it returns true.
                    if (provider.ProcessImportClaim(ref DbConn, enter, dtTransaction.DefaultView, i))
                    {
                        // The insert is built from dtData at index i. This is the same row as
                        // dtTransaction.Rows[i], because InitTransactions returned the table it
                        // was given.
                        string insertQuery = GenerateInsertQuery(dtData, i);
                        Helper.ImportData(ref DbConn, insertQuery, voucher, false);
                    }
                    else
                    {
                        // transNos holds only the transaction numbers of sheets whose rows all
                        // went through, so the delete covers earlier sheets. With an empty list
                        // the query is an empty string.
                        string deletedQuery = GenerateDeleteQuery(transNos);

                        Helper.ImportData(ref DbConn, deletedQuery, voucher, true);

                        // A message left in eClaimContext by the provider takes priority;
                        // otherwise a generic text is shown.
                        sErrorMsg = eClaimContext.Current["ErrorMsg"] != null
                                        ? eClaimContext.Current["ErrorMsg"].ToString()
                                        : "Failed to import claim.";

                        MsgBox.MsgPrompt(Page, "Sheet " + sClmCode + " : " + sErrorMsg);
                        Reset();
                        return false;
                    }

                    #endregion
                }

                // The number is added only after every row of the sheet succeeded, which is what
                // limits the delete above to finished sheets.
                transNos.Add(enter.Trans_No);
            }

            return true;
        }

        /// <summary>
        /// Saves the posted file under the Doc folder beside the application as "Trans_" plus a
        /// 12-digit yyMMddhhmmss stamp plus the original extension, then switches the page to the
        /// import view and shows the preview.
        /// </summary>
        private void Upload(string sFileExtension)
        {
            string sFilePath = HttpContext.Current.Server.MapPath("../Doc") + "\\Trans_" + DateTime.Now.ToString("yyMMddhhmmss") + sFileExtension;
            txtUpload.PostedFile.SaveAs(sFilePath);

            // The path is kept both in the hidden field and in ViewState; Import requires the two
            // copies to match.
            hidFilePath.Value = sFilePath;
            ViewState["VsFilePath"] = sFilePath;
            
            // The view changes only if the file is really on disk after SaveAs; otherwise the page
            // stays on the upload step with no message.
            if (File.Exists(sFilePath))
            {
                tbUpload.Visible = false;
                tbImport.Visible = true;
                divPreview.Visible = true;
                lblTitle.Text = "Import Transaction";

                Preview(sFileExtension);
            }
        }

        /// <summary>
        /// Builds one read-only grid per matched sheet inside divPreview and collects date, number
        /// and required-field problems. If any problem is found it returns the page to the upload
        /// view with the list of messages.
        /// </summary>
        private void Preview(string sFileExtension)
        {
            string sErrorMsg = string.Empty;
            string sClaimCode = string.Empty;
            string invalidMsg = string.Empty;

            #region "Process Excel Datasource"

            DataSet dsData = ImportHelper.GetDataSet(sFileExtension, hidFilePath.Value, ref sErrorMsg);
            if (dsData == null)
            {
                MsgBox.MsgPrompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", sErrorMsg));
                Reset();
                return;
            }

            // isFilter is true, so only template columns marked ViewFolder=True are built and
            // shown.
            DataSet dsTemplate = GetTemplateDataSet(dsData, ref sErrorMsg, ref sClaimCode, true);
            if (dsTemplate == null || dsTemplate.Tables.Count == 0)
            {
                MsgBox.MsgPrompt(Page, !string.IsNullOrEmpty(sErrorMsg) ? sErrorMsg : "No record found.");
                Reset();
                return;
            }

            #endregion

            #region "Display Excel Contents"

            foreach (DataTable dtTable in dsTemplate.Tables)
            {
                string sColumnCode = dtTable.TableName;
                string sTemplateFile = GetTemplateFile(sColumnCode);

                DataView dvTemplate = GetTemplateDataView(sTemplateFile, true);
                // The required check runs before ResetTableHeader because it matches columns by
                // their UseField names, and ResetTableHeader renames them to the header text.
                ValidateRequiredField(dtTable, dvTemplate, ref invalidMsg, sColumnCode);

                #region ".Net Components"

                LiteralControl xltlTransNo = new LiteralControl
                                                 {
                                                     Text =
                                                         "<div class='grid_header_transno'>Claim Code: " +
                                                         dtTable.TableName + "</div>"
                                                 };
                Table xtblClaim = new Table {CssClass = "grid"};

                TableRow xtrClaim = new TableRow();
                TableCell xtcClaim = new TableCell();

                // The grid ID is "gv" plus the sheet name, so each sheet gets its own ID, and its
                // columns come straight from the renamed DataTable.
                var xgvClaim = new GridView
                                   {
                                       ID = "gv" + dtTable.TableName,
                                       CssClass = "grid",
                                       BorderWidth = 0,
                                       BorderStyle = BorderStyle.None,
                                       SkinID = "sknClmGridViewClaimSorter",
                                       AutoGenerateColumns = true,
                                       DataSource = ResetTableHeader(dtTable, dvTemplate)
                                   };
                xgvClaim.EmptyDataRowStyle.CssClass = "c-clm_head";
                xgvClaim.EmptyDataText = "No Record Found.";
                xgvClaim.DataBind();

                xtcClaim.Controls.Add(xgvClaim);
                xtrClaim.Cells.Add(xtcClaim);
                xtblClaim.Rows.Add(xtrClaim);

                #endregion

                divPreview.Controls.Add(xltlTransNo);
                divPreview.Controls.Add(xtblClaim);
                divPreview.Controls.Add(new LiteralControl("<br />"));
            }

            // Both message strings empty means no date, number or required-field problem, so the
            // import button stays available; otherwise Reset hides it and lists the problems.
            if (string.IsNullOrEmpty(sClaimCode) && string.IsNullOrEmpty(invalidMsg))
            {
                lblErrorMsg.Text = string.Empty;
                MsgBox.MsgPrompt(Page, "Please check every record is inserted correctly.");
            }
            else
            {
                // The date and number messages come before the required-field messages, joined by
                // a line break.
                string msg = !string.IsNullOrEmpty(sClaimCode) ? (sClaimCode + "<br/>" + invalidMsg) : invalidMsg;

                MsgBox.MsgPrompt(Page,
                                 string.Format("Error Caught when {0} : {1}", "preview records",
                                               "Please update the following record(s)."));
                Reset(msg);
            }

            #endregion
        }

        /// <summary>
        /// Looks up the template file for a claim code in ClaimTemplate by the CODE column. It
        /// returns null when no row matches, and GetTemplateDataSet then skips that sheet.
        /// </summary>
        private string GetTemplateFile(string sClaimCode)
        {
            // The code is placed inside single quotes in the filter expression, so the match is an
            // exact string comparison on CODE.
            DataView dv = new DataView(ClaimTemplate) {RowFilter = string.Format("[CODE]='{0}'", sClaimCode)};
            if (dv.Count > 0) return dv[0]["TEMPLATE_FILE"].ToString().Trim();
            return null;
        }

        /// <summary>
        /// Turns each workbook sheet whose name matches a claim code into a table shaped by that
        /// code's template. Cells are copied over the template's default row, date and number cells
        /// are checked, and messages go into sInvalidMsg. Sheets with no template or no non-blank
        /// rows are left out, and any exception returns null with a message naming the sheet.
        /// </summary>
        private DataSet GetTemplateDataSet(DataSet dsExcel, ref string sErrorMsg, ref string sInvalidMsg, bool isFilter)
        {
            DataSet dsTarget = new DataSet();

            if (dsExcel != null && dsExcel.Tables.Count > 0)
            {
                string sClaimCode = string.Empty;
                try
                {
                    foreach (DataTable dtData in dsExcel.Tables)
                    {
                        // The sheet name is kept outside the loop so the catch block can name the
                        // sheet that was being processed when it failed.
                        sClaimCode = dtData.TableName;

                        string sColumnCode = dtData.TableName;
                        string sTemplateFile = GetTemplateFile(sColumnCode);

                        if (!string.IsNullOrEmpty(sTemplateFile))
                        {
                            // The returned table has one row holding the expression defaults,
                            // which every data row is cloned from below.
                            DataTable dtTemplate = GenerateClaimForm(sTemplateFile, isFilter);

                            dtTemplate.TableName = sColumnCode;

                            // ImportRow is taken as the spreadsheet row where data starts.
                            // Subtracting 2 allows for the header row read as column names, so
                            // ImportRow 5 removes the first three data rows, and a value of 2 or
                            // less removes nothing.
                            int iSkip = EClaimSession.ImportRow.ToInt() - 2;
                            if (iSkip > 0)
                            {
                                for (int i = 0; i < iSkip; i++)
                                {
                                    dtData.Rows.RemoveAt(0);
                                }

                                dtData.AcceptChanges();
                            }

                            //Remove rows with all column empty.
                            var emptyrow =
                                dtData.Rows.Cast<DataRow>().Where(
                                    row => !row.ItemArray.All(delegate(object field)
                                                                  {
                                                                      return field is DBNull ||
                                                                             string.CompareOrdinal(
                                                                                 ((string)field).Trim(),
                                                                                 string.Empty) == 0;
                                                                  })).ToList();

                            // Check if any rows remain.
                            if (emptyrow.Any())
                            {
                                var newDt = emptyrow.CopyToDataTable();

                                for (int i = 0; i < newDt.Rows.Count; i++)
                                {
                                    DataRow dr = dtTemplate.NewRow();
                                    // Rows[0] is the default row from GenerateClaimForm. Each new
                                    // row starts as a copy of its values, so defaults survive
                                    // unless the sheet has a column of the same name.
                                    DataRow drouter = dtTemplate.Rows[0];
                                    dr.ItemArray = (object[]) drouter.ItemArray.Clone();
                                    for (int j = 0; j < newDt.Columns.Count; j++)
                                    {
                                        // Sheet columns are written by name into the template row,
                                        // so a sheet column missing from the template throws and
                                        // ends in the catch block with the mapping message.
                                        string sColumn = newDt.Columns[j].ColumnName.Trim();
                                        string sValue = newDt.Rows[i][sColumn].ToString().Trim();
                                        // Date columns are stored as dd/MM/yyyy text. A non-empty
                                        // value that converts to DateTime.MinValue is kept as
                                        // typed and reported.
                                        if (IsDateField(sColumn))
                                        {
                                            if (!string.IsNullOrEmpty(sValue) && sValue.ToDateTime() == DateTime.MinValue)
                                            {
                                                // Reported row numbers add ImportRow to the
                                                // zero-based index, so the first kept data row is
                                                // reported as row ImportRow; column numbers are
                                                // 1-based.
                                                sInvalidMsg += "Sheet " + sClaimCode + " row " +
                                                               (i + EClaimSession.ImportRow.ToInt()) + " column " +
                                                               (j + 1) + " contains invalid date " + sValue + "<br/>";
                                                dr[sColumn] = sValue;
                                            }
                                            else
                                            {
                                                dr[sColumn] = sValue.ToDateTime().ToString("dd/MM/yyyy");
                                            }
                                        }
                                        else if (IsNumberField(sColumn) && !string.IsNullOrEmpty(sValue))
                                        {
                                            double val;
                                            if (!double.TryParse(sValue, out val))
                                            {
                                                sInvalidMsg += "Sheet " + sClaimCode + " row " +
                                                               (i + EClaimSession.ImportRow.ToInt()) + " column " +
                                                               (j + 1) + " contains invalid number " + sValue + "<br/>";
                                                dr[sColumn] = sValue;
                                            }
                                            else
                                            {
                                                dr[sColumn] = sValue;
                                            }
                                        }
                                        else
                                        {
                                            dr[sColumn] = sValue;
                                        }
                                    }

                                    dtTemplate.Rows.Add(dr);
                                }

                                // The default row is removed only after all data rows are copied,
                                // so the table holds exactly the sheet's non-blank rows.
                                dtTemplate.Rows.RemoveAt(0);
                                dsTarget.Tables.Add(dtTemplate);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message names the failing sheet when one was reached, and the whole
                    // workbook otherwise.
                    if (!string.IsNullOrEmpty(sClaimCode))
                        sErrorMsg = ex.Message + " " +
                                    string.Format("Please check {0} columns are mapped correctly with Template Setup XML.",
                                                  "sheet " + sClaimCode);
                    else
                        sErrorMsg = ex.Message + " " +
                                    string.Format("Please check {0} columns are mapped correctly with Template Setup XML.",
                                                  "excel");

                    return null;
                }
            }

            return dsTarget;
        }

        /// <summary>
        /// Loads a template's column definitions and sorts them by column number, optionally
        /// keeping only those marked for display.
        /// </summary>
        private DataView GetTemplateDataView(string sTemplateFile, bool isFilter)
        {
            DataView dv = new TemplateHelper().GetTemplateXml(sTemplateFile);

            // ColNum is converted into a computed integer column so the sort is numeric: 2 then
            // 10, not "10" then "2".
            dv.Table.Columns.Add("ColNumInt", typeof (int), "ColNum");

            if (isFilter) dv.RowFilter = "ViewFolder=True";
            dv.Sort = "ColNumInt";

            return dv;
        }

        /// <summary>
        /// Builds an empty string-typed table with one column per template entry, named by UseField
        /// in ColNum order, plus one row of defaults. It returns null when the view has no rows.
        /// </summary>
        private DataTable GenerateClaimForm(string sTemplateFile, bool isFilter)
        {
            DataView dv = GetTemplateDataView(sTemplateFile, isFilter);
            if (dv != null && dv.Count > 0)
            {
                DataTable dtTemplate = new DataTable();
                foreach (DataRowView drv in dv)
                {
                    dtTemplate.Columns.Add(drv["UseField"].ToString().Trim(), typeof (string));
                }

                DataRow dr = dtTemplate.NewRow();

                var defaultValues = dv.Cast<DataRowView>().Where(drv => !string.IsNullOrEmpty(drv["Expression"].ToString().Trim()));

                foreach (DataRowView item in defaultValues)
                {
                    // An Expression is read as two dot-separated parts passed to
                    // GetExpressionTable with the logged-in employee; an expression without a dot
                    // sets no default.
                    string[] keyValuePair = item["Expression"].ToString().Trim().Split('.');

                    if (keyValuePair.Length > 1)
                    {
                        DataTable dt = UserControlsHelper.GetExpressionTable(ref DbConn, keyValuePair[0].Trim(), keyValuePair[1].Trim(), LoginSession.EmpNo);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Only the first cell of the first returned row is used as the default
                            // value.
                            dr[item["UseField"].ToString().Trim()] = dt.Rows[0][0].ToString().Trim();
                        }
                    }
                }

                dtTemplate.Rows.Add(dr);

                return dtTemplate;
            }

            return null;
        }

        private DataTable ResetTableHeader(DataTable dtData, DataView dvTemplate)
        {
            if (dvTemplate != null && dvTemplate.Count > 0)
            {
                foreach (DataColumn dc in dtData.Columns)
                {
                    dvTemplate.RowFilter = "UseField='" + dc.ColumnName + "'";

                    if (dvTemplate.Count > 0)
                    {
                        dc.ColumnName = dvTemplate[0]["HeaderText"].ToString().Trim();
                    }
                }
            }

            return dtData;
        }

        /// <summary>
        /// Stamps every row of a sheet with the employee, claim code, the current time as apply
        /// date, a single new transaction number and an import state. It adds any of four helper
        /// columns that are missing, and returns the same table it was given.
        /// </summary>
        private DataTable InitTransactions(DataTable dt, string sEmpNo, string sClaimCode)
        {
            ClaimCardDataManager dataMgr = new ClaimCardDataManager();
            // One transaction number is created per sheet, before the loop, so every row of the
            // sheet shares it.
            string transNo = dataMgr.CreateNewTransNo(EClaimSession.PostGenerateTransNo);

            if (!dt.Columns.Contains("PROCESS_STATE")) dt.Columns.Add("PROCESS_STATE", typeof (string));
            if (!dt.Columns.Contains("CYEAR")) dt.Columns.Add("CYEAR", typeof (string));
            if (!dt.Columns.Contains("ALLW_DED_CODE")) dt.Columns.Add("ALLW_DED_CODE", typeof (string));
            if (!dt.Columns.Contains("IS_ALLOWANCE")) dt.Columns.Add("IS_ALLOWANCE", typeof (bool));

            int i = 0;

            foreach (DataRow row in dt.Rows)
            {
                // These columns are written by name, so the template must define them; only the
                // four columns added above are created here if missing.
                row["EMPCODE"] = sEmpNo;
                row["MEDICAL_CODE"] = sClaimCode;
                // The claim amount is copied from CURRENCY1, so a row's claimed amount is whatever
                // the sheet put in that column.
                row["CLAIM_AMOUNT"] = row["CURRENCY1"];
                row["APPLY_DATE"] = DateTime.Now;
                row["TRANS_NO"] = transNo;
                // Each row takes the value returned by CreateNewRecId in its iteration plus its
                // zero-based position; if that call returned 100 every time, three rows would get
                // 100, 101 and 102.
                row["REC_ID"] = dataMgr.CreateNewRecId().ToInt64() + i;
                row["ENTERED_BY"] = LoginSession.EmpNo;
                row["EXCEEDED_AMOUNT"] = 0;
                row["PROCESS_STATE"] = "IMPORT";

                i++;
            }

            return dt;
        }

        /// <summary>
        /// Appends a message for every empty cell in a column whose template entry has Required set
        /// to "true", in any letter case. Messages carry the sheet name and header text but no row
        /// number, so the same text repeats for each row that breaks the rule.
        /// </summary>
        private void ValidateRequiredField(DataTable dt, DataView dvTemplate, ref string sRequiredMsg, string sClaimCode)
        {
            if (dvTemplate != null && dvTemplate.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // The filter matches the column name exactly, so this must run while the
                        // columns still carry their UseField names.
                        dvTemplate.RowFilter = "UseField='" + dc.ColumnName + "'";

                        if (dvTemplate.Count > 0 && dvTemplate[0]["Required"].ToString().Trim().ToUpper() == "TRUE" &&
                            string.IsNullOrEmpty(dr[dc.ColumnName].ToString().Trim()))
                        {
                            sRequiredMsg += "Sheet " + sClaimCode + " : " +
                                            dvTemplate[0]["HeaderText"].ToString().Trim() + " is required.<br/>";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks that the employee has a usable approval setup for the claim code: flow group, one
        /// existing non-duplicated approval flow and, outside the limit approach, an approval
        /// query, a level "1" email route and, when alerts are on, an email template and mapping.
        /// It stops at the first gap with a prompt and returns false.
        /// </summary>
        private bool Validate(string sEmpNo, string sClaimCode)
        {
            var flowData = new DefaultFlowAdapter();

            var paraDefaultFlow = new DefaultFlowAdapter.Parameter
                                      {
                                          Query =
                                              {
                                                  EmpNo = sEmpNo,
                                                  IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach
                                              }
                                      };

            string sFlowGroup = new ClaimFlowAdapter().GetClaimFlowGroup(ref DbConn, sClaimCode);
            // Under the limit approach an empty flow group is allowed and still passed on to the
            // approval-flow checks.
            if (!EClaimSession.IsLimitApprovalFlowApproach && string.IsNullOrEmpty(sFlowGroup))
            {
                MsgBox.MsgPrompt(Page, "Your flow group is not found. Please contact Administrator for further assistance.");
                return false;
            }

            paraDefaultFlow.Query.FlowGroup = sFlowGroup;

            if (!flowData.IsApprovalFlowExist(ref DbConn, paraDefaultFlow))
            {
                MsgBox.MsgPrompt(Page,
                                 "Your approval flow is not found. Please contact Administrator for further assistance.");
                return false;
            }

            if (flowData.IsApprovalFlowDuplicated(ref DbConn, paraDefaultFlow))
            {
                MsgBox.MsgPrompt(Page,
                                 "Your approval flow is duplicated. Please contact Administrator for further assistance.");
                return false;
            }

            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                EmailRouteAdapter emailRouteData = new EmailRouteAdapter();
                DataTable dt = new EmailCommonAdapter().GetEmpApprovalInfo(ref DbConn, sEmpNo, sFlowGroup);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string sQuery = dt.Rows[0]["QUERY"].ToString().Trim();

                    if (string.IsNullOrEmpty(sQuery))
                    {
                        MsgBox.MsgPrompt(Page,
                                         "Your query is not found. Please contact Administrator for further assistance.");
                        return false;
                    }

                    // Only the first route of level "1" decides whether email alerts are on.
                    var emailRouteList = emailRouteData.GetEmailRouteItem(ref DbConn, sFlowGroup, sQuery, "1").ToList();

                    if (emailRouteList == null || !emailRouteList.Any())
                    {
                        MsgBox.MsgPrompt(Page,
                                         "Email Route Not Found! Please contact Administrator for further assistance.");
                        return false;
                    }

                    if (emailRouteList.First().bEmailAlert)
                    {
                        EmailTemplateAdapter emailTemplateData = new EmailTemplateAdapter();

                        bool isTempExists = emailTemplateData.IsEmailTemplateExists(ref DbConn, sClaimCode);
                        if (isTempExists == false)
                        {
                            MsgBox.MsgPrompt(Page,
                                             "Email Template for this claim type is not found. Please contact Administrator for further assistance.");
                            return false;
                        }

                        EmailMappingAdapter emailMappingData = new EmailMappingAdapter();

                        bool isMapExists = emailMappingData.IsEmailMappingFound(ref DbConn, sClaimCode);
                        if (isMapExists == false)
                        {
                            MsgBox.MsgPrompt(Page,
                                             "Email Mapping for this claim type is not found. Please contact Administrator for further assistance.");
                            return false;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page,
                                     "Your Approval flow is not found. Please contact Administrator for further assistance.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The match is case-sensitive and by substring, so MEDICAL_DATE and APPLY_DATE count as
        /// dates but "apply_date" does not.
        /// </summary>
        private bool IsDateField(string field)
        {
            return field.Contains("DATE");
        }

        /// <summary>
        /// A fixed list of names matches in any letter case; the substring rules after it are
        /// case-sensitive.
        /// </summary>
        private bool IsNumberField(string field)
        {
            if (field.EqualsIgnoreCase("CLAIM_APPROVED") ||
                field.EqualsIgnoreCase("CO_PAYMENT") ||
                field.EqualsIgnoreCase("TRANSFER_TO_PAYROLL") ||
                field.EqualsIgnoreCase("IS_ALLOWANCE") ||
                field.EqualsIgnoreCase("IS_COPIED") ||
                field.EqualsIgnoreCase("BOOLEAN1") || field.EqualsIgnoreCase("BOOLEAN2") ||
                field.EqualsIgnoreCase("BOOLEAN3") || field.EqualsIgnoreCase("EMPLOYER_PERCENT") ||
                field.EqualsIgnoreCase("EMPLOYEE_PERCENT") ||
                field.EqualsIgnoreCase("BNO") ||
                field.EqualsIgnoreCase("ORDERING") || field.EqualsIgnoreCase("C1") ||
                field.EqualsIgnoreCase("C2") || field.EqualsIgnoreCase("C3") || field.EqualsIgnoreCase("C4") ||
                field.EqualsIgnoreCase("C5") || field.EqualsIgnoreCase("C6") ||
                field.EqualsIgnoreCase("DAYFREQ") || field.EqualsIgnoreCase("EXG_RATE") ||
                field.EqualsIgnoreCase("OTTYPE") || field.EqualsIgnoreCase("OTHOUR") || field.EqualsIgnoreCase("HRFREQ") ||
                field.EqualsIgnoreCase("OTTYPE1") || field.EqualsIgnoreCase("HRFREQ1") ||
                field.EqualsIgnoreCase("DEDUCTMSA") ||
                field.EqualsIgnoreCase("MC_DAYS") || field.EqualsIgnoreCase("CASH_ADVANCE") ||
                field.EqualsIgnoreCase("DIEM"))
                return true;

            // CURRENCY1 counts as a number while CURRENCY_CODE does not; any name containing
            // AMOUNT or AMT also counts, such as CLAIM_AMOUNT.
            if (field.Contains("CURRENCY") && !field.EqualsIgnoreCase("CURRENCY_CODE")) return true;
            if (field.Contains("AMOUNT")) return true;
            if (field.Contains("AMT")) return true;

            return false;
        }

        /// <summary>
        /// Builds a comma-terminated SQL value list in column order. Empty cells become null and
        /// number columns that parse become invariant-culture literals, with unparsable ones
        /// quoted. Date columns become quoted yyyy-MM-dd text and everything else is quoted after
        /// ToReplace, so a row of "", "12.50", "R1" gives "null,12.5,'R1',".
        /// </summary>
        private string GenerateValues(DataRow dr, DataColumnCollection dcs)
        {
            string values = string.Empty;

            foreach (DataColumn dc in dcs)
            {
                if (string.IsNullOrEmpty(dr[dc.ColumnName].ToString().Trim()))
                {
                    values += "null,";
                }
                else if (IsNumberField(dc.ColumnName))
                {
                    double number;
                    values += double.TryParse(dr[dc.ColumnName].ToString().Trim(), out number)
                                  ? number.ToString(CultureInfo.InvariantCulture) + ","
                                  : "'" + dr[dc.ColumnName].ToReplace() + "',";
                }
                else if (IsDateField(dc.ColumnName))
                {
                    values += "'" + dr[dc.ColumnName].ToDateTime().ToString("yyyy-MM-dd") + "',";
                }
                else
                {
                    values += "'" + dr[dc.ColumnName].ToReplace() + "',";
                }
            }

            return values;
        }

        /// <summary>
        /// Builds one insert into MEDICAL for the row at index, listing every column of the table
        /// in the same order GenerateValues uses. It returns an empty string for a null or empty
        /// table.
        /// </summary>
        private string GenerateInsertQuery(DataTable dt, int index)
        {
            string query = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                string sKeys = string.Join(",",
                                           dt.Columns.Cast<DataColumn>().Select(dc => dc.ColumnName).ToList());
                string sValues = GenerateValues(dt.Rows[index], dt.Columns);
                // Drops the trailing comma that GenerateValues always leaves after the last value.
                sValues = sValues.Remove(sValues.Length - 1);

                string insert = "insert into MEDICAL ({0}) values ({1}); \n";
                insert = string.Format(insert, sKeys, sValues);

                query += insert;
            }
            return query;
        }

        /// <summary>
        /// Builds a delete of MEDICAL rows by transaction number; joining with "','" inside the
        /// outer quotes turns a list of T1 and T2 into ('T1','T2'). A null or empty list gives an
        /// empty string.
        /// </summary>
        private string GenerateDeleteQuery(List<string> sTransNos)
        {
            if (sTransNos != null && sTransNos.Count > 0)
            {
                string sTransNo = string.Join("','", sTransNos);
                return string.Format("delete from MEDICAL where TRANS_NO in ('{0}')", sTransNo);
            }

            return string.Empty;
        }

        #endregion
    }
}
