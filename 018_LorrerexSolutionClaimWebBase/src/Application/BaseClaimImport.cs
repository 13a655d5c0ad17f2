/*
 * Lets a signed-in user upload an Excel workbook of claims, preview it against per-claim-code XML
 * templates and then import it as claim transactions. Upload saves the file under a timestamped
 * name in the import folder and keeps its path in a hidden field, which is the only state linking
 * the upload postback to the import postback. Preview and Import both read the workbook again
 * through GetTemplateDataSet, which maps each sheet onto its template table. Import then builds
 * one transaction per sheet with InitTransactions and hands each row to the claim provider. Every
 * failure path calls Reset, which clears the stored path so the upload step starts again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Page = System.Web.UI.Page;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Validate;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    /// <summary>
    /// Page whose role and employee come from Credential, SignInToken and ClaimToken; the employee
    /// being claimed for is kept in view state between postbacks.
    /// </summary>
    public class BaseClaimImport : Lorrerex.Solution.Claim.Web.Base.Core.BasePage
    {
        #region ----- Controls -----
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divMainHeader,tbUpload,trEmp;
        protected Label lblEmployee,lblUpload;
        protected DropDownList ddlEmployee;
        protected HiddenField hidFilePath;
        protected FileUpload txtUpload;
        protected Button btnUpload;
        protected HtmlTable tbImport;
        protected Button btnImport;
        protected Label lblImport;
        protected HtmlGenericControl divMainContent, divPreview, divMainFooter;
        protected Label lblErrorMsg;
        #endregion

        #region ===== Declaration =====
        /// <summary>
        /// Created in InitControls on every request from the current role and passed to the claim
        /// provider during Import.
        /// </summary>
        public Actor Actor;
        #endregion

        #region ----- View State -----
        /// <summary>
        /// Claim codes of category MED with their template file names, ordered by BigCode; fetched
        /// once and then kept in view state, so later postbacks reuse the same table without
        /// another query.
        /// </summary>
        private DataTable ClaimTemplate
        {
            get
            {
                // The key is empty only on the first read of a page's life; after Add the cached
                // table is returned from then on.
                if (ViewState["VsTemplate"] == null)
                {
                    var param = new CodeParam { Field = CodeParam.Fields.Code | CodeParam.Fields.DescriptionRefer | CodeParam.Fields.TemplateFile, OrderBy = CodeParam.OrderBys.BigCode };
                    param.Query.Category = "MED";
                    var dt = Handler.Get<CodeEntity, CodeParam>(param);
                    ViewState.Add("VsTemplate", dt);
                    return dt;
                }
                return (DataTable) ViewState["VsTemplate"];
            }
        }

        /// <summary>
        /// Employee number whose claims are imported; set on every load, from the dropdown or from
        /// the signed-in user.
        /// </summary>
        private string EmpNo
        {
            get { return (string)ViewState["VsEmployee"]; }
            // Add on the first assignment and overwrite afterwards, so the key always holds the
            // latest value.
            set
            {
                if (ViewState["VsEmployee"] == null)
                    ViewState.Add("VsEmployee", value);
                else
                    ViewState["VsEmployee"] = value;
            }
        }
        #endregion

        #region ----- Event -----
        protected void Page_init(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// InitControls runs first because it sets Actor and may already hide the page when no role
        /// is present.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            // Only the roles hr and entry may pick an employee, emp imports for itself, and any
            // other role gets a hidden page.
            switch (Credential.Role)
            {
                case "hr":
                case "entry":
                    trEmp.Visible = true;
                    // Filled on the first load only: refilled on a postback, the list lost the employee picked for the upload.
                    if (!Page.IsPostBack) FillDdlEmployee();
                    // Read on every load, including the upload and import postbacks, so EmpNo
                    // follows the current selection.
                    EmpNo = ddlEmployee.SelectedValue;
                    break;
                // Employees cannot choose, so the employee row is hidden and EmpNo is the
                // signed-in user's id.
                case "emp":
                    trEmp.Visible = false;
                    EmpNo = SignInToken.UserId;
                    break;
                // An unknown role, or the empty role already caught in InitControls, ends with
                // nothing rendered.
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }
        #region ----------> Button Clicked <----------

        /// <summary>
        /// Checks the posted file before saving it: the name must be present, the extension must be
        /// .xls or .xlsx in any letter case, and the size must be at most 1048576 bytes.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {

            int intFileSize = txtUpload.PostedFile.ContentLength;                               // FileSize
            string strFileName = txtUpload.PostedFile.FileName.Trim();                          // FileName
            string strFileExtension = Path.GetExtension(strFileName);                           // File Extension

            // A name with no extension gives an empty extension, which is not null, so the next
            // check rejects it as not an Excel file.
            if (string.IsNullOrEmpty(strFileName))
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, lblUpload.Text));
            }
            else if (strFileExtension != null && !strFileExtension.Equals(".xls", StringComparison.CurrentCultureIgnoreCase) && !strFileExtension.Equals(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                MsgBox.Prompt(Page, string.Format("{0} is not {1}.", lblUpload.Text, "excel file"));
            }
            else if (intFileSize > 1048576)
            {
                MsgBox.Prompt(Page, "Max length of file exceeded (max size allowed: 1 Mbyte). Please attach another file.");
            }
            else
                Upload(strFileExtension);
        }

        /// <summary>
        /// The hidden field's value comes back from the browser, so the path must be non-empty and
        /// resolve inside the import folder before the file is read; otherwise the page just
        /// returns to the upload step.
        /// </summary>
        protected void btnImport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(hidFilePath.Value) || !IsInImportFolder(hidFilePath.Value))
            {
                Reset();
                return;
            }

            // Import has already shown its own message and reset the page when it returns false.
            if (!Import()){
                return;
            }
            MsgBox.Prompt(Page, string.Format("Record has been imported."));
            Reset();
            // The role is encrypted into the query string of the claim view page, and the redirect
            // runs in the browser after the success prompt has been registered.
            string strScript = "window.location.href='ClaimView.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role) + "';";
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "ClaimImportRedirectScript", strScript, true);
        }

        /// <summary>
        /// Returns the page to the upload step; a non-empty message keeps the preview area visible
        /// and shows the message in lblErrorMsg, and clearing hidFilePath stops a later import of
        /// the same file.
        /// </summary>
        private void Reset(string message = "")
        {
            tbUpload.Visible = true;
            tbImport.Visible = false;
            // The preview area doubles as the error area, so it stays visible only when there is
            // something to report.
            divPreview.Visible = !string.IsNullOrEmpty(message);
            hidFilePath.Value = string.Empty;

            var smb = (BaseSiteMapBar)Master.FindControl("smb");
            smb.PageTitle = "Upload Excel";
            lblErrorMsg.Text = message;
        }
        #endregion

        #endregion

        #region ----- User Control Function -----
        /// <summary>
        /// Fills the employee list for the roles that may choose, using the role's claim query code
        /// and the sign-in active date; "TERMINATION_DATE" and false are passed as given to
        /// GetEmployee.
        /// </summary>
        private void FillDdlEmployee()
        {
            var dma = new DropDownListManager(Credential, ClaimToken);
            var dt = dma.GetEmployee(ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim"), SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false, null);
            BindDdl(ddlEmployee, dt, true, "EMP_NO", "EMP_NAME");
        }

        /// <summary>
        /// Turns off page and browser caching, so a reload after an import does not show stale
        /// upload or preview content.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            WebUtil.DisableBrowserCache();

            // Without a role the page is hidden and Actor stays unset; Page_Load then falls to its
            // default case.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            // Also records "Import Claim" as the user's location and copies the sign-in log time
            // onto the credential.
            Actor = new Actor(Credential.Role, "Import");

            SignInToken.Location = "Import Claim";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
        }
        #endregion

        #region ----- Function -----

        /// <summary>
        /// Upload file
        /// </summary>
        /// <param name="extension"></param>
        private void Upload(string extension)
        {
            // The file name is "CLAIM_" plus the current time to the second plus the original
            // extension, e.g. CLAIM_20240131093005.xlsx for a .xlsx upload.
            string strNewFilePath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateImportPath + "/CLAIM_" + DateTime.Now.ToString("yyyyMMddHHmmss") + extension);      // new file path
            txtUpload.PostedFile.SaveAs(strNewFilePath);                                                                                                            // save file to server
            hidFilePath.Value = strNewFilePath;                                                                                                                     // put path to hidden field so that it can be used at import
            // If saving left no file, the page stays on the upload step; the path has already been
            // written to the hidden field.
            if (!File.Exists(strNewFilePath)) return;

            tbUpload.Visible = false;
            tbImport.Visible = true;
            divPreview.Visible = true;

            var smb = (BaseSiteMapBar)Master.FindControl("smb");
            smb.PageTitle = "Import Transaction";

            // Preview reads the file back from the path just stored in hidFilePath.
            Preview(extension);                                                                                                                                     // call function to preview excel
        }

        /// <summary>
        /// Preview excel file
        /// </summary>
        /// <param name="extension"></param>
        private void Preview(string extension)
        {
            // Three message buffers: errorMsg for read or mapping failures, invalidMsg for bad
            // dates and numbers, requiredMsg for empty required fields.
            string errorMsg = string.Empty;
            string invalidMsg = string.Empty;
            string requiredMsg = string.Empty;

            DataSet dsExcel = ExcelUtil.GetDataSet(extension, hidFilePath.Value, ref errorMsg);
            if (dsExcel == null)
            {
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", errorMsg));
                Reset();
                return;
            }

            // validate excel structure
            var ds = GetTemplateDataSet(dsExcel, ref errorMsg, ref invalidMsg, "ViewFolder='true'");
            // A null result means the template mapping threw; an empty set means no sheet had both
            // a template and data.
            if (ds == null || ds.Tables.Count == 0)
            {
                MsgBox.Prompt(Page, !string.IsNullOrEmpty(errorMsg) ? errorMsg : "No records found.");
                Reset();
                return;
            }

            var tmm = new TemplateManager(Credential, ClaimToken);

            // Each table is named after its sheet, which is also its claim code, and gets its own
            // heading and grid.
            foreach (DataTable dt in ds.Tables)
            {
                var codeEntity = dt.TableName;

                var fileName = GetTemplateFile(codeEntity);
                var path = AppPathUtil.TemplateXmlPath + fileName + ".xml";

                // Only the template columns marked ViewFolder='true' are used, ordered by
                // "ColNumInt", matching the filter used to build the preview tables.
                var dvTemplate = tmm.GetTemplate(path, "ColNumInt", "ViewFolder='true'").DefaultView;

                // Must run before ResetTableHeader, because it matches columns by their UseField
                // names, which ResetTableHeader replaces with header text.
                ValidateRequiredField(dt, ref requiredMsg, dvTemplate, codeEntity);

                var lblTitle = new Label { Text = "Claim Code: " + codeEntity };
                divPreview.Controls.Add(lblTitle);
                // Grids are created and bound on this request only; they are not rebuilt on later
                // postbacks.
                var gvTemp = new CustomGridView
                {
                    ID = "gv" + codeEntity,
                    SkinID = "CustomGridViewDefault",
                    AddEmptyHeaders = false,
                    AutoGenerateColumns = true,
                    AllowPaging = false,
                    EmptyDataText = "No Record Found.",
                    DataSource = ResetTableHeader(dt, dvTemplate)
                };
                gvTemp.PagerSettings.Visible = false;
                gvTemp.Attributes.Add("width", "100%");
                gvTemp.DataBind();
                divPreview.Controls.Add(gvTemp);
                divPreview.Controls.Add(new LiteralControl("<br />"));
            }

            // When both buffers are empty the user is asked to check the grids, and the Import
            // button stays visible.
            if (string.IsNullOrEmpty(invalidMsg) && string.IsNullOrEmpty(requiredMsg))
            {
                lblErrorMsg.Text = string.Empty;
                MsgBox.Prompt(Page, "Please check every record is inserted correctly.");
            }
            else
            {
                // Invalid-value messages come first, followed by the required-field messages;
                // Reset then shows them and clears the stored path.
                string returnMsg = !string.IsNullOrEmpty(invalidMsg)
                    ? invalidMsg + "<br/>" + requiredMsg
                    : requiredMsg;
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "preview records", "Please update the following record(s)."));
                        Reset(returnMsg);
            }
        }

        /// <summary>
        /// Import data to DB
        /// </summary>
        /// <returns></returns>
        private bool Import()
        {
            // The extension is taken from the stored server path, so the same reader is chosen as
            // during preview.
            string extension = Path.GetExtension(hidFilePath.Value);

            string errorMsg = string.Empty;
            string invalidMsg = string.Empty;
            string requiredMsg = string.Empty;
            string message = string.Empty;

            DataSet dt = ExcelUtil.GetDataSet(extension, hidFilePath.Value, ref errorMsg);
            if (dt == null)
            {
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", errorMsg));
                Reset();
                return false;
            }

            // An empty filter maps every template column, not only the ones shown in preview.
            var ds = GetTemplateDataSet(dt, ref errorMsg, ref invalidMsg, "");
            if (ds == null || ds.Tables.Count == 0)
            {
                MsgBox.Prompt(Page, !string.IsNullOrEmpty(errorMsg) ? errorMsg : "No records found.");
                Reset();
                return false;
            }

            // Values the preview already reported as invalid still stop the import here, with the
            // same message layout as Preview.
            if (!string.IsNullOrEmpty(invalidMsg) || !string.IsNullOrEmpty(requiredMsg))
            {
                string returnMsg = !string.IsNullOrEmpty(invalidMsg)
                    ? invalidMsg + "<br/>" + requiredMsg
                    : requiredMsg;
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "preview records", "Please update the following record(s)."));
                        Reset(returnMsg);
                        return false;
            }

            var mh = new MedicalHandler(Credential);
            var cpm = new ClaimProvider(Credential, ClaimToken) { Actor = Actor, IsTravelRequest = false };
            var transList = new List<string>();

            // Sheets are processed one by one; transList collects the transaction numbers of
            // sheets whose rows all succeeded.
            foreach (DataTable dtm in ds.Tables)
            {
                var codeName = dtm.TableName;
                // A non-empty result from IsCompleteSetup stops the whole import before any row of
                // this sheet is processed.
                errorMsg = new Verification(Credential).IsCompleteSetup(Credential.Role, codeName, EmpNo,false);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    MsgBox.Prompt(Page, errorMsg);
                    Reset();
                    return false;
                }
              
                // InitTransactions fills and returns the same table object, so dtFinal and dtm are
                // one table.
                DataTable dtFinal = InitTransactions(dtm, EmpNo, codeName);
                // All rows of a sheet share one transaction number, so the batch takes it from the
                // first row; the rows also become the batch's claim cards.
                ClaimCardBatchItem claimCardBatch = new ClaimCardBatchItem
                {
                    EmpNo = EmpNo,
                    ClaimCode = codeName,
                    TransNo = dtFinal.Rows[0]["TRANS_NO"].ToTrim(),
                    ClaimCards = dtFinal.ToCollection<ClaimCardItem>(false, true, false)
                };

                foreach (var claimCardItem in claimCardBatch.ClaimCards)
                {
                    cpm.SetClaimCard(claimCardItem);
                }

                // Rows are processed in order, each by its index into the batch and the table's
                // default view.
                for (int i = 0; i < dtFinal.Rows.Count; i++)
                {
                    // On success the row's key values are logged as an "Import" action before
                    // mh.Import receives the sheet table and row index.
                    if (cpm.ProcessImportClaim(claimCardBatch, dtFinal.DefaultView, i))
                    {
                        var monitoring = new Dictionary<string, object>
                        {
                            {"Receipt Amount",dtFinal.GetColumnValue(i,"RECEIPT_AMOUNT")},
                            {"Receipt Date",dtFinal.GetColumnValue(i,"MEDICAL_DATE")},
                            {"Receipt No",dtFinal.GetColumnValue(i,"BILL_NO")},
                            {"Sub Claim",dtFinal.GetColumnValue(i,"SUBCODE")},
                            {"Claim Code",dtFinal.GetColumnValue(i,"MEDICAL_CODE")},
                            {"Record Id",dtFinal.GetColumnValue(i,"REC_ID")},
                            {"Trans No",dtFinal.GetColumnValue(i,"TRANS_NO")},
                            {"Employee No",dtFinal.GetColumnValue(i,"EMPCODE")}
                        };

                        new ActionManager(Credential).Insert("Import", monitoring);
                        mh.Import(dtm,i);
                    }
                    else
                    {
                        // Variable.ErrorMessage is used when set, otherwise a generic message; it
                        // is logged together with the collected transaction numbers.
                        message = !string.IsNullOrEmpty(Variable.ErrorMessage) ? Variable.ErrorMessage : "Fail to insert record.";
                        Dictionary<string, object> rollbackMonitoring = new Dictionary<string, object>
                        {
                            {"Trans No",string.Join(",", transList)},
                            {"Message",message}
                        };
                        new ActionManager(Credential).Insert("Import Claim - Rollback", rollbackMonitoring);

                            // Only the transaction numbers already added to transList are passed,
                            // which are those of earlier sheets that finished every row.
                            mh.Delete(transList);

                        MsgBox.Prompt(Page, "Sheet " + codeName + " : " + message);
                        Reset();
                        return false;
                    }
                }
                // Added only after every row of the sheet succeeded.
                transList.Add(claimCardBatch.TransNo);
            }
            return true;
        }

        #region => little function
        /// <summary>
        /// Check that a file path lies inside the import folder
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool IsInImportFolder(string filePath)
        {
            // Both paths are made absolute, so a relative path or one with ".." segments is
            // compared in its resolved form; any exception from resolving counts as outside.
            try
            {
                string baseDir = Path.GetFullPath(WebPathUtil.ServerMapPath(WebPathUtil.TemplateImportPath));
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseDir += Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(filePath);
                // The trailing separator keeps a sibling folder whose name merely starts with the
                // import folder's name from matching, e.g. a folder named ImportOld when the
                // import folder is Import.
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Get template file from database
        /// </summary>
        /// <param name="claimCode"></param>
        /// <returns></returns>
        private string GetTemplateFile(string claimCode)
        {
            // Looks the claim code up in the cached template table.
            DataView dvTemplate = new DataView(ClaimTemplate)
            {
                RowFilter = "[CODE]='" + claimCode + "'"
            };
            // A code with no row gives null, which makes GetTemplateDataSet skip that sheet.
            return dvTemplate.Count == 0 ? null : dvTemplate[0]["TEMPLATE_FILE"].ToTrim();
        }

        /// <summary>
        /// Read excel and search for the corresponding xml.
        /// </summary>
        /// <param name="dsExcel"></param>
        /// <param name="errorMsg"></param>
        /// <param name="invalidMsg"></param>
        /// <param name="filterBy"></param>
        /// <returns></returns>
        private DataSet GetTemplateDataSet(DataSet dsExcel, ref string errorMsg, ref string invalidMsg, string filterBy)
        {
            // The returned set holds one template-shaped table per sheet that has both a template
            // and at least one non-empty row; sheets without either are left out.
            DataSet dsTemplate = new DataSet();
            if (dsExcel != null && dsExcel.Tables.Count > 0)
            {
                string excelName = string.Empty;
                var tmm = new TemplateManager(Credential, ClaimToken);
                try
                {
                    foreach (DataTable x in dsExcel.Tables)
                    {
                        excelName = x.TableName;

                        var tableName = x.TableName;
                        var fileName = GetTemplateFile(tableName);
                        var path = AppPathUtil.TemplateXmlPath + fileName + ".xml";

                        // The path is built before this check but used only when a template name
                        // exists.
                        if (string.IsNullOrEmpty(fileName)) continue;
                        DataTable dtTemplate = tmm.GetClaimTable(path,filterBy);
                        dtTemplate.TableName = tableName;

                        // The configured import row is a sheet row number, and this many leading
                        // rows are removed, e.g. with ImportRow 5 three rows go, so the first kept
                        // row is reported as row 5 in the messages below.
                        int rowNumber = ClaimToken.ImportRow - 2;
                        if (rowNumber > 0)
                        {
                            for (int i = 0; i < rowNumber; i++)
                            {
                                x.Rows.RemoveAt(0);
                            }
                            x.AcceptChanges();
                        }

                        // A row is dropped when every cell is DBNull or text that is empty after
                        // trimming.
                        List<DataRow> nonEmptyRows = x.Rows.Cast<DataRow>().Where(row =>
                            !row.ItemArray.All(field => field is System.DBNull ||
                                                        string.CompareOrdinal(((string)field).Trim(), string.Empty) == 0)).ToList();

                        // CopyToDataTable throws on an empty sequence, so a sheet with no data
                        // rows is skipped before it is called.
                        if (!nonEmptyRows.Any()) continue;
                        DataTable dtExcel = nonEmptyRows.CopyToDataTable();

                        // Cells are copied into a new template row by column name, so each Excel
                        // column name must exist in the template table; a missing one throws and
                        // ends in the mapping message below.
                        for (int i = 0; i < dtExcel.Rows.Count; i++)
                        {
                            DataRow row = dtTemplate.NewRow();
                            for (int j = 0; j < dtExcel.Columns.Count; j++)
                            {
                                // Names are trimmed before lookup, so spaces around an Excel
                                // header do not break the mapping.
                                var columnName = dtExcel.Columns[j].ColumnName.Trim();
                                var columnValue = dtExcel.Rows[i][columnName].ToTrim();

                                // A non-empty value that ToDateTime turns into DateTime.MinValue
                                // counts as invalid; a valid date is stored as text in dd/MM/yyyy
                                // form.
                                if (TemplateUtil.IsDateField(columnName))
                                {
                                    if (!string.IsNullOrEmpty(columnValue) && columnValue.ToDateTime() == DateTime.MinValue)
                                    {
                                        // The row number adds the configured import row to the
                                        // zero-based index and the column number is one-based,
                                        // e.g. the third data row's second column with ImportRow 5
                                        // reads row 7 column 2.
                                        invalidMsg += "Sheet " + tableName + " row " + (i + ClaimToken.ImportRow) + " column " + (j + 1) + " contains invalid date " + columnValue + "<br/>";
                                        row[columnName] = columnValue;
                                    }
                                    else
                                        row[columnName] = columnValue.ToDateTime().ToString("dd/MM/yyyy");
                                }
                                else
                                {
                                    // Number columns must parse as double when not empty; an
                                    // invalid value is reported but still copied as text, so
                                    // preview shows what the user typed.
                                    if (TemplateUtil.IsNumberField(columnName) && !string.IsNullOrEmpty(columnValue) &&
                                        !double.TryParse(columnValue, out _))
                                    {
                                        invalidMsg += "Sheet " + tableName + " row " + (i + ClaimToken.ImportRow) + " column " + (j + 1) + " contains invalid number " + columnValue + "<br/>";
                                        row[columnName] = columnValue;
                                    }
                                    else
                                        row[columnName] = columnValue;
                                }
                            }
                            // Rows are added in sheet order, so row indexes used in Import follow
                            // the sheet.
                            dtTemplate.Rows.Add(row);
                        }
                        dsTemplate.Tables.Add(dtTemplate);
                    }
                }
                catch (Exception ex)
                {
                    // excelName holds the sheet being processed when the exception was thrown, so
                    // the message can name it; it stays empty only if the first sheet failed
                    // before its name was read.
                    if (!string.IsNullOrEmpty(excelName))
                        errorMsg = ex.Message + " " + string.Format("Please check {0} columns are mapped correctly with Template Setup XML.", "sheet " + excelName);
                    else
                        errorMsg = ex.Message + " " + string.Format("Please check {0} columns are mapped correctly with Template Setup XML.", "excel");
                    return null;
                }
            }
            return dsTemplate;
        }

        /// <summary>
        /// Reset DataTable Header
        /// </summary>
        /// <param name="dtData"></param>
        /// <param name="dvTemplate"></param>
        /// <returns></returns>
        private DataTable ResetTableHeader(DataTable dtData, DataView dvTemplate)
        {
            // Without template rows the table is returned unchanged.
            if (dvTemplate == null || dvTemplate.Count <= 0) return dtData;
            foreach (DataColumn dc in dtData.Columns)
            {
                // Columns are renamed in place to the template's HeaderText where a template row
                // has a matching UseField; other columns keep their names, and the view is left
                // with the last filter set.
                dvTemplate.RowFilter = "UseField='" + dc.ColumnName + "'";
                if (dvTemplate.Count > 0)
                    dc.ColumnName = dvTemplate[0]["HeaderText"].ToTrim();
            }
            return dtData;
        }

        /// <summary>
        /// Initialize Transactions
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="empNo"></param>
        /// <param name="claimCode"></param>
        /// <returns></returns>
        private DataTable InitTransactions(DataTable dt, string empNo, string claimCode)
        {
            // One transaction number is created per call, and therefore one per sheet.
            var cmm = new ClaimManager(Credential, ClaimToken);
            var transNo = cmm.CreateTransNo();

            // Columns the template may lack are added, so the claim card conversion finds them
            // even when left empty here.
            if (!dt.Columns.Contains("PROCESS_STATE"))
                dt.Columns.Add("PROCESS_STATE", typeof(string));

            if (!dt.Columns.Contains("CYEAR"))
                dt.Columns.Add("CYEAR", typeof(string));

            if (!dt.Columns.Contains("ALLW_DED_CODE"))
                dt.Columns.Add("ALLW_DED_CODE", typeof(string));

            if (!dt.Columns.Contains("IS_ALLOWANCE"))
                dt.Columns.Add("IS_ALLOWANCE", typeof(bool));

            // REC_ID is each CreateRecordId result plus the row's position, e.g. calls that each
            // return 500 give three rows 500, 501 and 502.
            int increment = 0;
            foreach (DataRow row in dt.Rows)
            {
                row["EMPCODE"] = empNo;
                row["MEDICAL_CODE"] = claimCode;
                // The claim amount starts equal to the receipt amount, and the exceeded amount
                // starts at zero.
                row["CLAIM_AMOUNT"] = row["RECEIPT_AMOUNT"];
                row["APPLY_DATE"] = DateTime.Now;
                row["TRANS_NO"] = transNo;
                // ToInt64 turns the returned id into a number before the row offset is added.
                row["REC_ID"] = cmm.CreateRecordId().ToInt64() + increment;
                row["ENTERED_BY"] = SignInToken.UserId;
                row["EXCEEDED_AMOUNT"] = 0.0;
                row["PROCESS_STATE"] = "IMPORT";
                increment++;
            }
            return dt;
        }

        /// <summary>
        /// Validate if required field is empty
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="requiredMsg"></param>
        /// <param name="dvTemplate"></param>
        /// <param name="claimCode"></param>
        private void ValidateRequiredField(DataTable dt, ref string requiredMsg, DataView dvTemplate,string claimCode)
        {
            // Every cell is checked, so a required field empty in three rows adds the same line
            // three times.
            if (dvTemplate == null || dvTemplate.Count <= 0) return;
            foreach (DataRow dr in dt.Rows)
                foreach (DataColumn dc in dt.Columns)
                {
                    // Only columns whose name matches a template UseField are checked; unmatched
                    // columns are skipped.
                    dvTemplate.RowFilter = "UseField='" + dc.ColumnName + "'";
                    if (dvTemplate.Count <= 0) continue;
                    // Required matches "TRUE" in any letter case, and a DBNull cell converts to an
                    // empty string, so it counts as empty.
                    if (dvTemplate[0]["Required"].ToTrim().ToUpper() == "TRUE" && string.IsNullOrEmpty(dr[dc.ColumnName].ToString().Trim()))
                    {
                        requiredMsg += "Sheet " + claimCode + " : " + dvTemplate[0]["HeaderText"].ToTrim() + " is required.<br/>";
                    }
                }
        }
        #endregion
        #endregion
    }
}
