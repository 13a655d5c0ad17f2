/*
 * Runs a page that takes an Excel workbook of claim transactions through upload, preview and
 * import. An upload is checked for name, extension and size, then saved under the import folder
 * with a timestamped name, and its full server path is kept in hidFilePath. GetTemplateDataSet
 * maps each sheet to layout columns, and Preview shows one grid per claim code. Import reads the
 * same file again, then creates, submits and logs one transaction per row. Code, sub-claim and
 * employee lookups are cached in ViewState for the postbacks between steps, and hidFilePath, which
 * Reset clears, is the only link between upload and import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Claim.Core.Entities;
using static Lorrerex.Solution.Claim.Core.Extensions;
using Lorrerex.Solution.Claim.Core.Params;
using CodeParam = Lorrerex.Solution.Claim.Core.Params.CodeParam;
using LayoutEntity = Lorrerex.Solution.Shared.Entities.LayoutEntity;
using Lorrerex.Solution.Claim.Core.Items;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Validate;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;

using Resources = Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public class BaseClaimImportTrans : BasePage
    {
        /// <summary>
        /// The page framework fills these protected fields from the controls whose IDs match the
        /// field names.
        /// </summary>
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divMainHeader;
        protected HiddenField hidFilePath;
        protected Label lblStep1;
        protected Label lblStep2;
        protected Label lblStep3;
        protected Label lblStep4;
        protected Button btnDownload;
        protected FileUpload txtUpload;
        protected Button btnUpload;
        protected Button btnImport;
        protected HtmlGenericControl divMainContent;
        protected HtmlGenericControl divPreview;
        protected HtmlGenericControl divLog;
        protected HtmlGenericControl divMainFooter;
        protected Label lblErrorMsg;

        /// <summary>
        /// Built in InitControls on every request and handed to the ClaimProvider in Import, so it
        /// is null until InitControls has run for a non-empty role.
        /// </summary>
        public Actor Actor;

        #region Property

        /// <summary>
        /// Claim codes with their template file names, loaded on first access and then kept in
        /// ViewState so later postbacks skip the query. GetTemplateFile, GetTemplateDataSet and the
        /// MEDICAL_CODE check all read CODE and TEMPLATE_FILE from it.
        /// </summary>
        private DataTable ClaimTemplate
        {
            get {
                if (ViewState["VsTemplate"] == null)
                {
                    CodeParam param = new CodeParam() { Field = CodeParam.Fields.Code | CodeParam.Fields.Name | CodeParam.Fields.TemplateFile };
                    param.Query.Category = "MED";
                    param.OrderBy = CodeParam.OrderBys.Code_Asc;
                    DataTable data = Handler.Get<CodeEntity, CodeParam>(param);
                    ViewState.Add("VsTemplate", data);
                    return data;
                }
                return (DataTable)ViewState["VsTemplate"];
            }
        }

        /// <summary>
        /// Sub-claim codes, cached in ViewState in the same way as ClaimTemplate.
        /// GetTemplateDataSet uses only the CODE column, to flag sub-claim values that are not in
        /// this list.
        /// </summary>
        private DataTable SubClaimTemplate
        {
            get {
                if (ViewState["VsSubClaim"] == null)
                {
                    CodeParam param = new CodeParam() { Field = CodeParam.Fields.Code | CodeParam.Fields.Description };
                    param.Query.Category = "SUB";
                    param.OrderBy = CodeParam.OrderBys.Code_Asc;
                    DataTable data = Handler.Get<CodeEntity, CodeParam>(param);
                    ViewState.Add("VsSubClaim", data);
                    return data;
                }
                return (DataTable)ViewState["VsSubClaim"];
            }
        }

        /// <summary>
        /// Employees visible to the current role, cached in ViewState on first use. GetEmpNo
        /// searches its NEW_IC column to fill EMPCODE when the layout gives EMPCODE no sheet
        /// column.
        /// </summary>
        private DataTable EmployeeTemplate
        {
            get {
                if (ViewState["VsEmployee"] == null)
                {
                    // The role-specific filter built here goes into GetEmployee, so the cached
                    // list holds only employees this role may claim for.
                    string row_filter = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
                    DropDownListManager manager = new DropDownListManager(Credential, ClaimToken);
                    DataTable data = manager.GetEmployee(row_filter, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false);
                    ViewState.Add("VsEmployee", data);
                    return data;
                }
                return (DataTable)ViewState["VsEmployee"];
            }
        }

        #endregion

        #region Events

        protected void Page_init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControls runs before the role switch. It may already have hidden the page for an
            // empty role, and the default branch below hides it again for that case.
            InitControls();

            // Only hr, entry and emp see the page; any other role hides it. The two non-default
            // branches do nothing beyond keeping the page visible.
            switch (Credential.Role)
            {
                case "hr":
                case "entry":
                    break;
                case "emp":
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // Size, name and extension are read together, but the checks below run in order: an
            // empty name first, then the extension, then the size. An empty name gives an empty
            // extension, so the extension test is reached only when a name exists.
            int fileSize = txtUpload.PostedFile.ContentLength;
            string uploadName = txtUpload.PostedFile.FileName.Trim();
            string extension = Path.GetExtension(uploadName);

            if (string.IsNullOrEmpty(uploadName))
            {
                MsgBox.Prompt(Page, string.Format(Resources.Messages.Alert.RequireSelect, "File"), PromptTypes.Warning);
            }
            else if (!extension.Equals(".xls", StringComparison.CurrentCultureIgnoreCase)
                && !extension.Equals(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                MsgBox.Prompt(Page, string.Format("{0} is not {1}.", "File", "excel file"), PromptTypes.Warning);
            }
            else if (fileSize > 1048576)
            {

                MsgBox.Prompt(Page, "Max length of file exceeded (max size allowed: 1 Mbyte). Please attach another file.", PromptTypes.Warning);
            }
            else
            {
                Upload(extension);
            }
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
            List<string> messages = new List<string>();

            // The import runs only on a path that Upload stored and that still resolves inside the
            // import folder. A blank or outside path just resets the form with no message.
            if (string.IsNullOrEmpty(hidFilePath.Value) || !IsInImportFolder(hidFilePath.Value))
            {
                Reset();
            }
            else if (!Import(messages))
            {
                // Generate runs before Reset because it builds its query key from hidFilePath,
                // which Reset clears. The divLog controls it adds in this request are what make
                // Reset show divLog.
                if (ClaimToken.EnableExceedEntitlement)
                {
                    Generate();
                }

                MsgBox.Prompt(Page, "Fail to import record.", PromptTypes.Warning);
                Reset(string.Join("<br/>", messages));
            }
            else
            {
                if (ClaimToken.EnableExceedEntitlement)
                {
                    Generate();
                }

                MsgBox.Prompt(Page, string.Format("Record has been imported.", new object[] { }), PromptTypes.Success);
                Reset();
            }
        }

        #endregion

        #region Private Methods

        private void InitControls()
        {
            // Disables page and browser caching so the preview and the import state are not
            // replayed from a cached copy.
            WebUtil.SetNoCache(this);
            WebUtil.DisableBrowserCache();

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            // Credential.Role is known to be non-empty here, so the Actor always carries a real
            // role.
            Actor = new Actor(Credential.Role, "Import", "", null);
            SignInToken.Location = "Import Trans";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            
            // Falls back to TEMPLATE_TRANS.xlsx when ClaimToken sets no template name.
            string fileTemplate = (string.IsNullOrEmpty(ClaimToken.ImportTransFile)) ? "TEMPLATE_TRANS.xlsx" : ClaimToken.ImportTransFile;
            // The client script opens the template in a new window and returns false, which
            // cancels the button's postback, so no server click handler runs.
            btnDownload.OnClientClick = "try { window.open('../Template/Import/" + fileTemplate + "','_blank'); } catch(e){ } return false;";
        }

        /// <summary>
        /// Returns the page to its pre-upload state: import disabled and the stored path cleared,
        /// so a new upload is needed before importing. A non-empty message keeps divPreview visible
        /// with the message in lblErrorMsg. divLog stays visible only if Generate added controls to
        /// it during this request.
        /// </summary>
        private void Reset(string message = "")
        {
            btnImport.Enabled = false;
            divPreview.Visible = !string.IsNullOrEmpty(message);
            divLog.Visible = divLog.HasControls();
            hidFilePath.Value = string.Empty;
            lblErrorMsg.Text = message;
        }

        /// <summary>
        /// Normalises both paths with GetFullPath, which resolves relative segments, and then does
        /// a case-insensitive prefix test. The folder gets a trailing separator so a sibling folder
        /// whose name only starts with the same text does not match. Any exception from a malformed
        /// path gives false.
        /// </summary>
        private bool IsInImportFolder(string path)
        {
            try
            {
                string folder = Path.GetFullPath(WebPathUtil.ServerMapPath(WebPathUtil.TemplateImportPath));
                if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    folder += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Upload(string extension)
        {
            // The name is "TRANS_" plus a second-resolution timestamp plus the original extension.
            // Import and Generate later strip "TRANS_" from this name to get the file id that tags
            // every row and log entry of this upload.
            string path = WebPathUtil.ServerMapPath(WebPathUtil.TemplateImportPath + "/TRANS_" + DateTime.Now.ToString("yyyyMMddHHmmss") + extension);
            txtUpload.PostedFile.SaveAs(path);
            // The full server path is kept in a hidden field, so the Import postback reads the
            // same file.
            hidFilePath.Value = path;

            // The import button and preview are enabled only when the saved file exists on disk.
            if (File.Exists(path))
            {
                btnImport.Enabled = true;
                divPreview.Visible = true;
                Preview(extension);
            }
        }

        /// <summary>
        /// Parses the saved file, validates it, and renders one title and grid per distinct claim
        /// code in each sheet. Any problem ends in Reset(message), which disables import until a
        /// new upload.
        /// </summary>
        private void Preview(string extension)
        {
            string strError = string.Empty;
            string invalidMessage = string.Empty;
            string requiredMessage = string.Empty;
            DataSet dsExcel = ExcelUtil.GetDataSet(extension, hidFilePath.Value, ref strError);
            if (dsExcel == null)
            {
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", strError), PromptTypes.Warning);
                Reset();
                return;
            }

            DataSet dsTemplate = GetTemplateDataSet(dsExcel, ref strError, ref invalidMessage);
            // Here any errorMsg text from GetTemplateDataSet, such as an unknown or missing claim
            // code, stops the preview, as do a null or empty result.
            if (dsTemplate == null || dsTemplate.Tables.Count == 0 || !string.IsNullOrEmpty(strError))
            {
                MsgBox.Prompt(Page, !string.IsNullOrEmpty(strError) ? strError : "No records found.", PromptTypes.Warning);
                Reset();
                return;
            }

            TemplateManager templateMgr = new TemplateManager(Credential, ClaimToken);

            foreach (DataTable dtSheet in dsTemplate.Tables)
            {
                string sheetName = dtSheet.TableName;
                ValidateBasicField(dtSheet, ref requiredMessage, sheetName);

                // Distinct MEDICAL_CODE values of the sheet. Each code gets its own XML template
                // and grid, because the required fields and headers depend on the code.
                DataTable dt = new DataView(dtSheet).ToTable(true, new string[] { "MEDICAL_CODE" });
                foreach (DataRow drCode in dt.Rows)
                {
                    string claimCode = drCode["MEDICAL_CODE"].ToTrim();
                    // Gets the XML layout for this claim code from its TEMPLATE_FILE. Only rows of
                    // the layout with ViewFolder='true' are kept, sorted by ColNumInt.
                    string templateFile = GetTemplateFile(claimCode);
                    string templatePath = AppPathUtil.TemplateXmlPath + templateFile + ".xml";
                    DataView dv = templateMgr.GetTemplate(templatePath, "ColNumInt", "ViewFolder='true'").DefaultView;

                    DataTable dtFilter = new DataView(dtSheet) { RowFilter = "MEDICAL_CODE='" + claimCode + "'" }.ToTable();

                    // Required fields are checked before ResetTableHeader renames the columns of
                    // dtFilter, because the UseField lookup needs the original field names.
                    ValidateRequiredField(dtFilter, dv, ref requiredMessage, sheetName, claimCode);

                    //Bind to GridView
                    Label lblTitle = new Label
                    {
                        Text = "Sheet Name: " + sheetName + " - Claim Code: " + claimCode,
                        CssClass = "title-bar"
                    };

                    divPreview.Controls.Add(lblTitle);

                    CustomGridView gvItem = new CustomGridView
                    {
                        ID = "gv" + dtFilter.TableName,
                        DataSource = ResetTableHeader(dtFilter, dv),
                        AllowPaging = false,
                        AddEmptyHeaders = false,
                        AutoGenerateColumns = true,
                        SkinID = "CustomGridViewDefault",
                        EmptyDataText = "No Record Found.",
                        RowStyle = { HorizontalAlign = HorizontalAlign.Center }
                    };

                    gvItem.PagerSettings.Visible = false;
                    gvItem.Attributes.Add("width", "100%");
                    gvItem.DataBind();

                    divPreview.Controls.Add(gvItem);
                    divPreview.Controls.Add(new LiteralControl { Text = "<br />" });
                }
            }

            // Only a clean preview leaves import enabled; the prompt still asks the user to check
            // the rows before pressing Import.
            if (string.IsNullOrEmpty(invalidMessage) && string.IsNullOrEmpty(requiredMessage))
            {
                lblErrorMsg.Text = string.Empty;
                MsgBox.Prompt(Page, "Please check every record is inserted correctly.", PromptTypes.Warning);
            }
            else
            {
                // Invalid-value messages come first, followed by the required-field messages.
                string message = !string.IsNullOrEmpty(invalidMessage) ? invalidMessage + "<br/>" + requiredMessage : requiredMessage;
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "preview records", "Please update the following record(s)."), PromptTypes.Warning);
                Reset(message);
            }
        }

        /// <summary>
        /// Reads the stored file again, turns each sheet row into one transaction, and submits it.
        /// Rows are independent, so one failure does not stop the others. Every failure is written
        /// to the action log under "Import Trans {fileId} R" and added to output. Returns true only
        /// when output stays empty.
        /// </summary>
        private bool Import(List<string> output)
        {
            string extension = Path.GetExtension(hidFilePath.Value);
            string fileName = Path.GetFileNameWithoutExtension(hidFilePath.Value);
            // For a file named TRANS_<stamp>.xlsx the file id is <stamp>. It tags the action log
            // entries and the PROCESS_STATE "IMPORT TRANS <stamp>" that Generate later queries.
            string fileId = !string.IsNullOrEmpty(fileName) ? fileName.Replace("TRANS_", "") : fileName;
            string strError = string.Empty;
            string invalidMessage = string.Empty;
            string requiredMessage = string.Empty;

            DataSet dsExcel = ExcelUtil.GetDataSet(extension, hidFilePath.Value, ref strError);
            if (dsExcel == null)
            {
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", strError), PromptTypes.Warning);
                Reset();
                return false;
            }

            DataSet dsTemplate = GetTemplateDataSet(dsExcel, ref strError, ref invalidMessage);
            if (dsTemplate == null || dsTemplate.Tables.Count == 0)
            {
                MsgBox.Prompt(Page, !string.IsNullOrEmpty(strError) ? strError : "No records found.", PromptTypes.Warning);
                Reset();
                return false;
            }

            // Invalid-value messages from parsing block the whole import before any row is
            // written.
            if ((!string.IsNullOrEmpty(invalidMessage) || !string.IsNullOrEmpty(requiredMessage)))
            {
                string message = !string.IsNullOrEmpty(invalidMessage) ? invalidMessage + "<br/>" + requiredMessage : requiredMessage;
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "preview records", "Please update the following record(s)."), PromptTypes.Warning);
                Reset(message);
                return false;
            }

            MedicalHandler loadHandler = new MedicalHandler(Credential);
            ClaimProvider claimProvider = new ClaimProvider(Credential, ClaimToken)
            {
                Actor = Actor,
                IsTravelRequest = false
            };
            Verification verification = new Verification(Credential);

            foreach (DataTable dtSheet in dsTemplate.Tables)
            {
                // InitTable adds the transaction columns the loader expects and drops NEW_IC,
                // changing dtSheet in place.
                DataTable dt = InitTable(dtSheet);

                foreach (DataRow dr in dt.Rows)
                {
                    string empNo = dr["EMPCODE"].ToTrim();
                    string claimCode = dr["MEDICAL_CODE"].ToTrim();
                    // A non-empty string from IsCompleteSetup means the employee and claim code
                    // are not ready. The row is logged and skipped before any transaction number
                    // is created.
                    strError = verification.IsCompleteSetup(Credential.Role, claimCode, empNo, false);

                    if (!string.IsNullOrEmpty(strError))
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>() {
                            { "Claim Code", claimCode }, { "Employee No", empNo }, { "Message", strError }
                        };
                        new ActionManager(Credential).Insert("Import Trans " + fileId + " R", data);
                        output.Add("Emp No: " + empNo + " Claim Code: " + claimCode + " Error Message: " + strError);
                        continue;
                    }

                    // InitTransactions writes the generated transaction fields into dr itself. The
                    // row is then copied into a single-row clone, so each call to
                    // loadHandler.Import gets exactly one transaction.
                    DataRow drTrans = InitTransactions(dr, empNo, claimCode, fileId);
                    DataTable dt1 = dt.Clone();
                    dt1.Rows.Add(drTrans.ItemArray);
                    ClaimCardBatchItem batch = new ClaimCardBatchItem()
                        {
                            EmpNo = empNo,
                            ClaimCode = claimCode,
                            TransNo = drTrans["TRANS_NO"].ToTrim(),
                            ClaimCards = dt1.ToCollection<ClaimCardItem>(false, true, false)
                        };

                    // Every card is passed to the claim provider before the row is loaded and
                    // submitted.
                    foreach (ClaimCardItem card in batch.ClaimCards)
                    {
                        claimProvider.SetClaimCard(card);
                    }

                    // These values are read once from the single-row table so all three log paths
                    // below record the same fields.
                    string amount = DataUtil.GetColumnValue(dt1, 0, "RECEIPT_AMOUNT");
                    string date = DataUtil.GetColumnValue(dt1, 0, "MEDICAL_DATE");
                    string receiptNo = DataUtil.GetColumnValue(dt1, 0, "BILL_NO");
                    string subClaim = DataUtil.GetColumnValue(dt1, 0, "SUBCODE");
                    string code = DataUtil.GetColumnValue(dt1, 0, "MEDICAL_CODE");
                    string recordId = DataUtil.GetColumnValue(dt1, 0, "REC_ID");
                    string transNo = DataUtil.GetColumnValue(dt1, 0, "TRANS_NO");
                    string employeeNo = DataUtil.GetColumnValue(dt1, 0, "EMPCODE");

                    // A negative result means the load failed. The message comes from the
                    // handler's exception, and nothing was saved that needs deleting.
                    int record = loadHandler.Import(dt1, 0, false, null);
                    if (record < 0)
                    {
                        strError = loadHandler.CustomException.Exception.Message;
                        Dictionary<string, object> data = new Dictionary<string, object>() {
                            { "Receipt Amount", amount }, { "Receipt Date", date },
                            { "Receipt No", receiptNo }, { "Sub Claim", subClaim },
                            { "Claim Code", code }, { "Employee No", employeeNo }, { "Message", strError }
                        };
                        new ActionManager(Credential).Insert("Import Trans " + fileId + " R", data);
                        output.Add("Emp No: " + employeeNo + " Claim Code: " + claimCode + " Receipt No: " + receiptNo + " Receipt Date: " + date + " Error Message: " + strError);
                        continue;
                    }
                    
                    // On a successful submit, the success entry is logged under the action name
                    // without the " R" suffix and includes the record id and transaction number.
                    if (claimProvider.SubmitClaim(batch.TransNo))
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>() {
                            { "Receipt Amount", amount }, { "Receipt Date", date },
                            { "Receipt No", receiptNo }, { "Sub Claim", subClaim }, { "Claim Code", code }, { "Record Id", recordId },
                            { "Trans No", transNo }, { "Employee No", employeeNo }
                        };
                        new ActionManager(Credential).Insert("Import Trans " + fileId, data);
                        continue;
                    }

                    // A load that succeeded but failed to submit uses Variable.ErrorMessage when
                    // it is set. The loaded transaction is then deleted by its number, so the row
                    // ends up logged as rejected.
                    strError = !string.IsNullOrEmpty(Variable.ErrorMessage) ? Variable.ErrorMessage : "Fail to insert record.";
                    Dictionary<string, object> data1 = new Dictionary<string, object>() {
                        { "Receipt Amount", amount }, { "Receipt Date", date },
                        { "Receipt No", receiptNo }, { "Sub Claim", subClaim },
                        { "Claim Code", code }, { "Employee No", employeeNo }, { "Message", strError }
                    };
                    new ActionManager(Credential).Insert("Import Trans " + fileId + " R", data1);
                    loadHandler.Delete(new List<string> { batch.TransNo });
                    output.Add("Emp No: " + employeeNo + " Claim Code: " + claimCode + " Receipt No: " + receiptNo + " Receipt Date: " + date + " Error Message: " + strError);
                }
            }

            if (output.Count > 0)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Returns the TEMPLATE_FILE of the first ClaimTemplate row whose CODE equals claimCode, or
        /// null when there is none.
        /// </summary>
        private string GetTemplateFile(string claimCode)
        {
            DataView dv = new DataView(ClaimTemplate) { RowFilter = "[CODE]='" + claimCode + "'" };
            return dv.Count == 0 ? null : dv[0]["TEMPLATE_FILE"].ToTrim();
        }

        /// <summary>
        /// Maps an NRIC to EMP_NO through the cached employee list. It returns null when no
        /// employee matches, which leaves EMPCODE empty for ValidateBasicField to report.
        /// </summary>
        private string GetEmpNo(string nric)
        {
            DataView dv = new DataView(EmployeeTemplate) { RowFilter = "[NEW_IC]='" + nric + "'" };
            return dv.Count == 0 ? null : dv[0]["EMP_NO"].ToTrim();
        }

        /// <summary>
        /// Builds one string-typed table per sheet that has visible layout rows for the
        /// "importTrans" layout, non-blank data and a MEDICAL_CODE column. Layout IDENTIFIER holds
        /// the zero-based sheet column and FIELD_NAME the target column. Bad dates, numbers and
        /// sub-claims go to invalidMsg, and claim-code problems go to errorMsg. Any exception
        /// replaces errorMsg and returns null.
        /// </summary>
        private DataSet GetTemplateDataSet(DataSet dsExcel, ref string errorMsg, ref string invalidMsg)
        {
            DataSet dsImport = new DataSet();

            if (dsExcel != null && dsExcel.Tables.Count > 0)
            {
                string sheetName = string.Empty;

                LayoutParam param = new LayoutParam() { 
                    Query = { 
                        Role = "hr", 
                        Module = "Claim", 
                        Type = "importTrans"
                    }
                };
                // The layout is always loaded for the hr role, whatever the signed-in role is.
                DataTable dtLayout = Handler.Get<LayoutEntity>(param);

                try
                {
                    foreach (DataTable dt in dsExcel.Tables)
                    {
                        sheetName = dt.TableName;
                        DataView dvTemplate = new DataView(dtLayout)
                            {
                                RowFilter = "VISIBLE=1 and TABLE_NAME='" + sheetName + "'",
                                Sort = "SORT_NO"
                            };

                        // Sheets whose name has no visible layout rows are skipped without a
                        // message.
                        if (dvTemplate.Count == 0)
                        {
                            continue;
                        }

                        // Keeps only rows where at least one cell is neither DBNull nor blank
                        // after trimming, so trailing empty rows do not become records.
                        List<DataRow> rows = dt.Rows.Cast<DataRow>().Where(
                            row => row.ItemArray.Any(field => !(field is DBNull || string.CompareOrdinal(((string)field).Trim(), String.Empty) == 0))).ToList();

                        if (!rows.Any())
                        {
                            continue;
                        }

                        DataTable dtExcel = rows.CopyToDataTable();

                        // The test is on the raw sheet's column names, not the layout's field
                        // names. A sheet without a MEDICAL_CODE column is dropped silently.
                        if (!dt.Columns.Contains("MEDICAL_CODE"))
                        {
                            continue;
                        }

                        DataTable dtSheet = new DataTable(sheetName);

                        // Target columns follow the layout's SORT_NO order and are untyped, so
                        // every value is stored as a string.
                        foreach (DataRowView drv in dvTemplate)
                        {
                            dtSheet.Columns.Add(drv["FIELD_NAME"].ToTrim());
                        }

                        for (int row = 0; row < dtExcel.Rows.Count; row++)
                        {
                            DataRow drNew = dtSheet.NewRow();

                            for (int col = 0; col < dtExcel.Columns.Count; col++)
                            {
                                // The filter is rebuilt for each cell because the NEW_IC branch
                                // below narrows the same view to FIELD_NAME='EMPCODE'. Sheet
                                // columns with no layout entry are ignored.
                                dvTemplate.RowFilter = "VISIBLE=1 and TABLE_NAME='" + sheetName + "' and IDENTIFIER='" + col.ToString() + "'";
                                if (dvTemplate.Count == 0)
                                {
                                    continue;
                                }

                                string caption = dvTemplate[0]["FIELD_NAME"].ToTrim();
                                string value = dtExcel.Rows[row][col].ToTrim();

                                if (TemplateUtil.IsDateField(caption))
                                {
                                    if (!string.IsNullOrEmpty(value) && value.ToDateTime() == DateTime.MinValue)
                                    {
                                        // Row numbers are reported as row + 2 and columns as col +
                                        // 1, so data row 0, column 0 appears as row 2 column 1.
                                        // The raw value is kept so the preview shows what was
                                        // entered.
                                        invalidMsg += string.Format("Sheet {0} row {1} column {2} contains invalid date {3} <br/>", System.Web.HttpUtility.HtmlEncode(sheetName), row + 2, col + 1, System.Web.HttpUtility.HtmlEncode(value));
                                        drNew[caption] = value;
                                    }
                                    else
                                        drNew[caption] = string.IsNullOrEmpty(value) ? value : value.ToDateTime().ToString("dd/MM/yyyy");
                                    continue;
                                }

                                if (TemplateUtil.IsNumberField(caption))
                                {
                                    double d;

                                    // A number that parses is not reformatted. It falls through to
                                    // the later checks and is stored as the trimmed text.
                                    if (!string.IsNullOrEmpty(value) && (!Double.TryParse(value, out d)))
                                    {
                                        invalidMsg += string.Format("Sheet {0} row {1} column {2} contains invalid number {3} <br/>", System.Web.HttpUtility.HtmlEncode(sheetName), row + 2, col + 1, System.Web.HttpUtility.HtmlEncode(value));
                                        drNew[caption] = value;
                                        continue;
                                    }
                                }

                                // EMPCODE is looked up from the NRIC only when the layout has an
                                // EMPCODE field with no sheet column. When EMPCODE is mapped, the
                                // sheet's own value wins. Because dv is the same view as
                                // dvTemplate, its filter is reset at the next column.
                                if (caption == "NEW_IC" && dtSheet.Columns.Contains("EMPCODE") && !string.IsNullOrEmpty(value))
                                {
                                    DataView dv = dvTemplate;
                                    dv.RowFilter = "FIELD_NAME='EMPCODE'";
                                    if (dv.Count > 0 && string.IsNullOrEmpty(dv[0]["IDENTIFIER"].ToTrim()))
                                        drNew["EMPCODE"] = GetEmpNo(value);
                                }

                                if (caption == "MEDICAL_CODE")
                                {
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        // Unknown or blank claim codes go to errorMsg rather than
                                        // invalidMsg. Preview treats errorMsg as fatal, while
                                        // Import only stops on a null result.
                                        DataView dv = new DataView(ClaimTemplate) { RowFilter = "CODE='" + value + "'" };
                                        if (dv.Count == 0)
                                        {
                                            errorMsg += string.Format("Sheet {0} row {1} column {2} Claim Code {3} is invalid <br/>", sheetName, row + 2, col + 1, value);
                                        }
                                    }
                                    else
                                    {
                                        errorMsg += string.Format("Sheet {0} row {1} column {2} Claim Code is required <br/>", sheetName, row + 2, col + 1);
                                    }
                                }

                                if (caption == "SUBCODE" && !string.IsNullOrEmpty(value))
                                {
                                    DataView dv = new DataView(SubClaimTemplate) { RowFilter = "CODE='" + value + "'" };
                                    if (dv.Count == 0)
                                    {
                                        invalidMsg += string.Format("Sheet {0} row {1} column {2} Sub Claim {3} is invalid <br/>", System.Web.HttpUtility.HtmlEncode(sheetName), row + 2, col + 1, System.Web.HttpUtility.HtmlEncode(value));
                                    }
                                }

                                // Every path that does not continue stores the trimmed raw value
                                // under its layout field name.
                                drNew[caption] = value;
                            }

                            dtSheet.Rows.Add(drNew);
                        }

                        dsImport.Tables.Add(dtSheet);
                    }
                }
                catch (Exception e)
                {
                    // Any failure drops all sheets parsed so far. The message names the sheet
                    // being read when the error happened, or the whole workbook if no sheet had
                    // started.
                    if (!string.IsNullOrEmpty(sheetName)) errorMsg = e.Message + " " + string.Format("Please check {0} columns are mapped correctly with Layout Template.", "sheet " + sheetName);
                    else errorMsg = e.Message + " " + string.Format("Please check {0} columns are mapped correctly with Layout Template.", "excel");
                    return null;
                }
            }

            return dsImport;
        }

        /// <summary>
        /// Rewrites the column names of dtData in place for display. NEW_IC, EMPCODE and
        /// MEDICAL_CODE get fixed captions. Other columns take the template HeaderText of the entry
        /// whose UseField matches, and columns with no template entry are removed. Nothing changes
        /// when the template view is null or empty. It returns the same table.
        /// </summary>
        private DataTable ResetTableHeader(DataTable dtData, DataView dvTemplate)
        {
            if (dvTemplate != null && dvTemplate.Count > 0)
            {
                List<string> drop = new List<string>();

                foreach (DataColumn c in dtData.Columns)
                {
                    switch (c.ColumnName)
                    {
                        case "NEW_IC":
                            c.ColumnName = "NRIC";
                            break;
                        case "EMPCODE":
                            c.ColumnName = "Employee No";
                            break;
                        case "MEDICAL_CODE":
                            c.ColumnName = "Claim Code";
                            break;
                        default:
                            dvTemplate.RowFilter = "UseField='" + c.ColumnName + "'";

                            if (dvTemplate.Count > 0)
                            {
                                c.ColumnName = dvTemplate[0]["HeaderText"].ToTrim();
                                break;
                            }

                            // Columns are collected and removed after the loop, because removing
                            // them from the collection being enumerated would throw.
                            drop.Add(c.ColumnName);
                            break;
                    }
                }

                if (drop.Count > 0)
                {
                    foreach (string f in drop)
                    {
                        dtData.Columns.Remove(f);
                    }
                }
            }

            return dtData;
        }

        /// <summary>
        /// Turns an imported row into a new transaction. It gets a transaction number and record id
        /// from ClaimManager, sets CLAIM_AMOUNT equal to RECEIPT_AMOUNT, sets EXCEEDED_AMOUNT to 0
        /// and APPLY_DATE to now, and tags PROCESS_STATE with the file id. Generate later finds the
        /// rows of this upload through that tag.
        /// </summary>
        private DataRow InitTransactions(DataRow dr, string empNo, string claimCode, string unikey)
        {
            ClaimManager manager = new ClaimManager(Credential, ClaimToken);

            string transNo = manager.CreateTransNo();
            dr["EMPCODE"] = empNo;
            dr["MEDICAL_CODE"] = claimCode;
            dr["CLAIM_AMOUNT"] = dr["RECEIPT_AMOUNT"];
            dr["APPLY_DATE"] = DateTime.Now;
            dr["TRANS_NO"] = transNo;
            dr["REC_ID"] = manager.CreateRecordId().ToInt64();
            dr["ENTERED_BY"] = SignInToken.UserId;
            dr["EXCEEDED_AMOUNT"] = 0.00;
            dr["PROCESS_STATE"] = "IMPORT TRANS " + unikey;

            return dr;
        }

        /// <summary>
        /// Adds each column the loader needs only when it is missing, so calling this twice is
        /// harmless. NEW_IC is removed because EMPCODE has already been resolved from it.
        /// </summary>
        private DataTable InitTable(DataTable dt)
        {
            if (!dt.Columns.Contains("TRANS_NO")) dt.Columns.Add("TRANS_NO", typeof(string));
            if (!dt.Columns.Contains("REC_ID")) dt.Columns.Add("REC_ID", typeof(string));
            if (!dt.Columns.Contains("ENTERED_BY")) dt.Columns.Add("ENTERED_BY", typeof(string));
            if (!dt.Columns.Contains("SUBMITTED_BY")) dt.Columns.Add("SUBMITTED_BY", typeof(string));
            if (!dt.Columns.Contains("MODIFIED_BY")) dt.Columns.Add("MODIFIED_BY", typeof(string));
            if (!dt.Columns.Contains("AMENDED_BY")) dt.Columns.Add("AMENDED_BY", typeof(string));
            if (!dt.Columns.Contains("REASON_AMENDMENT")) dt.Columns.Add("REASON_AMENDMENT", typeof(string));
            if (!dt.Columns.Contains("CURR_SUP_NO")) dt.Columns.Add("CURR_SUP_NO", typeof(string));
            if (!dt.Columns.Contains("STATUS")) dt.Columns.Add("STATUS", typeof(string));
            if (!dt.Columns.Contains("PROCESS_STATE")) dt.Columns.Add("PROCESS_STATE", typeof(string));
            if (!dt.Columns.Contains("CYEAR")) dt.Columns.Add("CYEAR", typeof(string));
            if (!dt.Columns.Contains("ALLW_DED_CODE")) dt.Columns.Add("ALLW_DED_CODE", typeof(string));
            if (!dt.Columns.Contains("IS_ALLOWANCE")) dt.Columns.Add("IS_ALLOWANCE", typeof(bool));
            if (!dt.Columns.Contains("CLAIM_APPROVED")) dt.Columns.Add("CLAIM_APPROVED", typeof(bool));
            if (!dt.Columns.Contains("CLAIM_AMOUNT")) dt.Columns.Add("CLAIM_AMOUNT", typeof(double));
            if (!dt.Columns.Contains("EXCEEDED_AMOUNT")) dt.Columns.Add("EXCEEDED_AMOUNT", typeof(double));
            if (!dt.Columns.Contains("APPLY_DATE")) dt.Columns.Add("APPLY_DATE", typeof(DateTime));
            if (!dt.Columns.Contains("SUBMITTED_DATETIME")) dt.Columns.Add("SUBMITTED_DATETIME", typeof(DateTime));
            if (!dt.Columns.Contains("MODIFIED_DATETIME")) dt.Columns.Add("MODIFIED_DATETIME", typeof(DateTime));
            if (!dt.Columns.Contains("APPROVED_DATE")) dt.Columns.Add("APPROVED_DATE", typeof(DateTime));
            if (dt.Columns.Contains("NEW_IC")) dt.Columns.Remove("NEW_IC");

            return dt;
        }

        /// <summary>
        /// Reports blank EMPCODE and MEDICAL_CODE values in each row. When an NRIC is present it is
        /// named in the message, so the user can tell which employee was not found. Columns missing
        /// from the table are simply not checked.
        /// </summary>
        private void ValidateBasicField(DataTable dt, ref string requiredMsg, string sheetName)
        {
            // Validate required field
            foreach (DataRow dr in dt.Rows)
            {
                foreach (DataColumn c in dt.Columns)
                {
                    switch (c.ColumnName)
                    {
                        case "EMPCODE":
                            if (string.IsNullOrEmpty(dr[c.ColumnName].ToString().Trim()))
                            {
                                string nric = dt.Columns.Contains("NEW_IC") && !string.IsNullOrEmpty(dr["NEW_IC"].ToTrim()) ? " of " + dr["NEW_IC"].ToTrim() : "";
                                requiredMsg += "Sheet " + sheetName + " Claim Code " + dr["MEDICAL_CODE"].ToString().Trim() + " : Employee No" + nric + " is required.<br/>";
                            }
                            break;
                        case "MEDICAL_CODE":
                            if (string.IsNullOrEmpty(dr[c.ColumnName].ToString().Trim()))
                            {
                                requiredMsg += "Sheet " + sheetName + " : Claim Code is required.<br/>";
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// For each cell, finds the template entry whose UseField equals the column name. When that
        /// entry's Required is "TRUE" (any case) and the cell is blank, adds a message using its
        /// HeaderText.
        /// </summary>
        private void ValidateRequiredField(DataTable dt, DataView dvTemplate, ref string requiredMsg, string sheetName, string claimCode)
        {
            if (dvTemplate != null && dvTemplate.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    foreach (DataColumn c in dt.Columns)
                    {
                        dvTemplate.RowFilter = "UseField='" + c.ColumnName + "'";

                        if (dvTemplate.Count > 0)
                        {
                            if (dvTemplate[0]["Required"].ToTrim().ToUpper() == "TRUE" && string.IsNullOrEmpty(dr[c.ColumnName].ToString().Trim()))
                            {
                                requiredMsg += "Sheet " + sheetName + " Claim Code " + claimCode + " : " + dvTemplate[0]["HeaderText"].ToTrim() + " is required.<br/>";
                            }
                        }

                        // The filter is cleared after every column so the shared view does not
                        // stay narrowed to one field for the next lookup.
                        dvTemplate.RowFilter = "";
                    }
                }
            }
        }

        /// <summary>
        /// Lists the records tagged with this upload's PROCESS_STATE whose EXCEEDED_AMOUNT is above
        /// zero. It adds a warning and a fixed-column grid to divLog and does nothing when there
        /// are none. It must run while hidFilePath still holds the uploaded path.
        /// </summary>
        private void Generate()
        {
            string fileName = Path.GetFileNameWithoutExtension(hidFilePath.Value);
            string fileId = !string.IsNullOrEmpty(fileName) ? fileName.Replace("TRANS_", "") : fileName;
            MedicalParam param = new MedicalParam()
            {
                Field = MedicalParam.Fields.AllFields,
                Query = {
                    ProcessState = "IMPORT TRANS " + fileId
				}
            };
            DataTable dt = Handler.Get<MedicalEntity>(param);

            // Only rows with a positive exceeded amount are shown. InitTransactions starts every
            // row at 0, so any positive value comes from the load or the submit.
            DataView dv = new DataView(dt) { RowFilter = "EXCEEDED_AMOUNT>0" };

            if (dv.Count > 0)
            {
                MsgBox.Prompt(Page, "Entitlement Exceeded.", PromptTypes.Warning);

                Label lblTitle = new Label
                {
                    Text = "Entitlement Exceeded",
                    CssClass = "title-bar"
                };

                divLog.Controls.Add(lblTitle);

                CustomGridView gv = new CustomGridView
                {
                    DataSource = dv,
                    AllowPaging = false,
                    AddEmptyHeaders = false,
                    AutoGenerateColumns = false,
                    SkinID = "CustomGridViewDefault",
                    EmptyDataText = "No Record Found.",
                    RowStyle = { HorizontalAlign = HorizontalAlign.Center }
                };

                gv.PagerSettings.Visible = false;
                gv.Attributes.Add("width", "100%");

                gv.Columns.Add(new BoundField() { HeaderText = "Employee No", DataField = "EMPCODE" });
                gv.Columns.Add(new BoundField() { HeaderText = "Employee Name", DataField = "EMP_NAME" });
                gv.Columns.Add(new BoundField() { HeaderText = "Claim Code", DataField = "MEDICAL_CODE" });
                gv.Columns.Add(new BoundField() { HeaderText = "Sub Claim", DataField = "SUBCODE" });
                gv.Columns.Add(new BoundField() { HeaderText = "Transaction No", DataField = "TRANS_NO" });
                gv.Columns.Add(new BoundField() { HeaderText = "Receipt Date", DataField = "MEDICAL_DATE",  DataFormatString="{0:dd/MM/yyyy}" });
                gv.Columns.Add(new BoundField() { HeaderText = "Receipt No", DataField = "BILL_NO" });
                gv.Columns.Add(new BoundField() { HeaderText = "Receipt Amount", DataField = "RECEIPT_AMOUNT", DataFormatString = "{0:#,##0.00}" });
                gv.Columns.Add(new BoundField() { HeaderText = "Claimable Amount", DataField = "EMPLOYER_AMOUNT", DataFormatString = "{0:#,##0.00}" });
                gv.Columns.Add(new BoundField() { HeaderText = "Exceeded Amount", DataField = "EXCEEDED_AMOUNT", DataFormatString = "{0:#,##0.00}" });

                gv.DataBind();

                divLog.Controls.Add(gv);
            }
        }

        #endregion
    }
}
