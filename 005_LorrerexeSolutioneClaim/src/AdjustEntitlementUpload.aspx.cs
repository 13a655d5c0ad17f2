/*
 * Uploads an .xls workbook of adjusted entitlements, previews each sheet and then imports its
 * rows. In the first step, btnUpload_Click checks the posted file and calls Upload. Upload saves
 * the file under the Doc folder, stores its path in a hidden field and in view state, and renders
 * the preview. In the second step, btnImport_Click reads the same file again through ImportHelper
 * and writes each row through YtdEntitlementAdapter. Reset returns the page to the upload panel
 * and clears the hidden path, so every import needs a fresh upload.
 */
using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class AdjustEntitlementUpload : BasePage
    {
        protected HtmlForm Form1;
        protected HiddenField hidFilePath;
        protected ucPageNavigation ucPageNavigation1;
        protected Label lblTitle;
        protected HtmlTable tbUpload;
        protected FileUpload txtUpload;
        protected Button btnUpload;
        protected Button btnBack;
        protected HtmlTable tbImport;
        protected Button btnImport;
        protected Button btnCancel;
        protected Label lblErrorMsg;
        protected HtmlGenericControl divPreview;

        #region Initialize Control
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            // Stops the browser from reusing a cached copy of the page between the upload and
            // import steps.
            WebHelper.DisableBrowserCache();
        }
        #endregion

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
        }

        protected void Page_Unload(object sender, EventArgs e) { }

        protected void btnImport_Click(object sender, EventArgs e)
        {
            // Import runs only when the hidden field is filled and matches the path Upload stored
            // in view state. Otherwise the page resets without opening the database.
            if (string.IsNullOrEmpty(hidFilePath.Value) || hidFilePath.Value != ViewState["UploadedFilePath"] as string)
            {
                Reset();
                return;
            }
            OpenDB();
            // A false result means Import has already shown its own message and reset the page;
            // the handler then adds a general error prompt.
            if (!Import())
            {
                CloseDB();
                MsgBox.MsgPrompt(Page, "Error Caught : Import Record");
                Reset();
                return;
            }
            CloseDB();
            MsgBox.MsgPrompt(Page, "Record Imported Successfully.");
            Reset();
            // The role parameter is URL-encoded first, then JavaScript-string-encoded, so it can
            // sit inside the quoted script literal. The redirect to AdjustEntitlement.aspx happens
            // in the browser through the registered startup script.
            var strJsUrl = "window.location.href='AdjustEntitlement.aspx?role=" + System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(Request.Params["role"])) + "';";
            System.Web.UI.ScriptManager.RegisterStartupScript(Page, typeof(Page), "AdjustEntitlementRedirectScript", strJsUrl, true);
        }

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // The checks run in order: empty name, then extension, then size. The database is
            // opened only after all three pass.
            var fileLen = txtUpload.PostedFile.ContentLength;
            var fileName = txtUpload.PostedFile.FileName.Trim();
            var fileExtension = Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(fileName))
            {
                MsgBox.MsgPrompt(Page, "Please input file.");
                return;
            }
            // Only .xls is accepted, compared without case, so .XLS passes and .xlsx is refused.
            if (!fileExtension.EqualsIgnoreCase(".xls"))
            {
                MsgBox.MsgPrompt(Page, "Please input excel file only.");
                return;
            }
            // The limit is 1,048,576 bytes; a file of exactly that size is accepted.
            if (fileLen > 1024 * 1024)
            {
                MsgBox.MsgPrompt(Page, "Max length of file exceeded (max size allowed: 1 Mbyte). Please attach another file.");
                return;
            }
            OpenDB();
            Upload(fileExtension);
            CloseDB();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Reset();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("AdjustEntitlement.aspx");
        }
        #endregion

        #region Functions
        private void Reset(string message = "")
        {
            tbUpload.Visible = true;
            tbImport.Visible = false;
            // The preview area stays visible only when a message is passed, so the error label can
            // show it. The default empty message hides it.
            divPreview.Visible = !string.IsNullOrEmpty(message);
            hidFilePath.Value = string.Empty;
            lblTitle.Text = "Upload Excel";
            lblErrorMsg.Text = message;
        }

        private bool Import()
        {
            var fileExtension = Path.GetExtension(hidFilePath.Value);
            var errMsg = string.Empty;
            var dsResult = ImportHelper.GetDataSet(fileExtension, hidFilePath.Value, ref errMsg);
            if (dsResult == null)
            {
                MsgBox.MsgPrompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", errMsg));
                Reset();
                return false;
            }
            if (dsResult.Tables.Count == 0)
            {
                MsgBox.MsgPrompt(Page, !string.IsNullOrEmpty(errMsg) ? errMsg : "No record found.");
                Reset();
                return false;
            }
            var ytdAdapter = new YtdEntitlementAdapter();
            // Every sheet is imported, and every row needs the YEAR, EMP_NO, CLAIM_CODE and AMOUNT
            // columns.
            foreach (DataTable dt in dsResult.Tables)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var objEmpClaimItem = new EmpClaimItem
                    {
                        sYear = dr["YEAR"].ToString().Trim(),
                        sEmpNo = dr["EMP_NO"].ToString().Trim(),
                        sClaimCode = dr["CLAIM_CODE"].ToString().Trim(),
                        dEntitle = dr["AMOUNT"].ToDouble()
                    };
                    // Year, employee number and claim code form the lookup key. A match updates
                    // the record using the first row's ID; no match inserts a new record.
                    var dtYtd = ytdAdapter.GetAdjustedEntitlement(ref DbConn, objEmpClaimItem.sYear.ToInt(), objEmpClaimItem.sEmpNo, objEmpClaimItem.sClaimCode);
                    if (dtYtd != null && dtYtd.Rows.Count > 0)
                    {
                        objEmpClaimItem.Id = dtYtd.Rows[0]["ID"].ToInt32();
                        ytdAdapter.UpdateAdjustedEntitlement(ref DbConn, objEmpClaimItem);
                    }
                    else
                    {
                        ytdAdapter.InsertAdjustedEntitlement(ref DbConn, objEmpClaimItem);
                    }
                }
            }
            return true;
        }

        private void Upload(string sFileExtension)
        {
            var sDocPath = Server.MapPath("../Doc");
            // The saved name is the Doc folder path, a fixed prefix and the current time, keeping
            // the uploaded extension.
            var sFilreName = sDocPath + "\\Entitlement_" + DateTime.Now.ToString("yyMMddhhmmss") + sFileExtension;
            txtUpload.PostedFile.SaveAs(sFilreName);
            hidFilePath.Value = sFilreName;
            // This view-state copy is what btnImport_Click compares against, so a changed hidden
            // value cannot point the import at another path.
            ViewState["UploadedFilePath"] = sFilreName;
            // The page switches to the import panel and preview only when the saved file exists on
            // disk.
            if (File.Exists(sFilreName))
            {
                tbUpload.Visible = false;
                tbImport.Visible = true;
                divPreview.Visible = true;
                lblTitle.Text = "Import Entitlement";
                Preview(sFileExtension);
            }
        }

        private void Preview(string sFileExtension)
        {
            var errMsg = string.Empty;
            var dsResult = ImportHelper.GetDataSet(sFileExtension, hidFilePath.Value, ref errMsg);
            if (dsResult == null)
            {
                MsgBox.MsgPrompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", errMsg));
                Reset();
                return;
            }
            if (dsResult.Tables.Count == 0)
            {
                MsgBox.MsgPrompt(Page, !string.IsNullOrEmpty(errMsg) ? errMsg : "No record found.");
                Reset();
                return;
            }
            // Each sheet gets a heading with its table name and an auto-column GridView inside a
            // one-cell Table, followed by a line break.
            foreach (DataTable dt in dsResult.Tables)
            {
                var litTableName = new LiteralControl
                {
                    Text = "<div class='grid_header_transno'>" + "Sheet: " + dt.TableName + "</div>"
                };
                divPreview.Controls.Add(litTableName);

                var tblGrid = new Table
                {
                    CssClass = "grid"
                };
                var row = new TableRow();
                var cell = new TableCell();

                var gvGrid = new GridView
                {
                    ID = "gv" + dt.TableName,
                    CssClass = "grid",
                    BorderWidth = 0,
                    BorderStyle = BorderStyle.None,
                    SkinID = "sknClmGridViewClaimSorter",
                    AutoGenerateColumns = true,
                    DataSource = dt
                };
                gvGrid.EmptyDataRowStyle.CssClass = "c-clm_head";
                gvGrid.EmptyDataText = "No Record Found.";
                gvGrid.DataBind();

                cell.Controls.Add(gvGrid);
                row.Cells.Add(cell);
                tblGrid.Rows.Add(row);
                divPreview.Controls.Add(tblGrid);
                divPreview.Controls.Add(new LiteralControl
                {
                    Text = "<br />"
                });
            }
            // A successful preview clears any error left from an earlier attempt, then prompts the
            // user to check the rows before importing.
            lblErrorMsg.Text = string.Empty;
            MsgBox.MsgPrompt(Page, "Please check every record is inserted correctly.");
        }
        #endregion
    }
}
