/*
 * Imports adjusted claim entitlements from an uploaded .xls workbook over two postbacks.
 * btnUpload_Click checks the file, saves it in the template import folder under a timestamped
 * ENTITLE_ name, stores the server path in hidFilePath and shows each sheet in a preview grid.
 * btnImport_Click then rereads the same file from that path and writes every row. The hidden path
 * is the only state carried between the two steps, so the import refuses any path outside the
 * import folder, and Reset clears the path after every attempt. Each row is matched by year,
 * employee and claim code, then either updates the found record or inserts a new one.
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
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseAdjustEntitlementImport : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        protected HiddenField hidFilePath;
        protected Label lblStep1;
        protected Label lblStep2;
        protected Label lblStep3;
        protected Label lblStep4;
        protected Button btnDownload;
        protected FileUpload txtUpload;
        protected Button btnUpload;
        protected Button btnImport;
        protected HtmlGenericControl divPreview;
        protected HtmlGenericControl divLog;
        protected Button btnBack;
        protected Label lblErrorMsg;

        #endregion

        #region Event : Page Event

        protected void Page_init(object sender, EventArgs e)
        { 
        }

        /// <summary>
        /// Only hr and admin can use the page and every other role gets a hidden page; the upload
        /// and import steps run from the button events, not from here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                default:
                    Page.Visible = false;
                    break;

                case "hr":
                case "admin":
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #endregion

        #region Event : Button Event

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // Checks run in order: a missing file name, then an extension other than .xls
            // (case-insensitive, so .XLS passes but .xlsx fails), then a size above 1048576 bytes,
            // i.e. 1 MiB. Only a file that passes all three is saved.
            long length = txtUpload.PostedFile.ContentLength;
            string name = txtUpload.PostedFile.FileName.Trim();
            string extension = Path.GetExtension(name);

            if (String.IsNullOrEmpty(name))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "File"),
                              PromptTypes.Alert);
            }
            else if (!extension.Equals(".xls", StringComparison.CurrentCultureIgnoreCase))
            {
                MsgBox.Prompt(Page, string.Format("{0} is not {1}.", "File", "excel file"),
                              PromptTypes.Alert);
            }
            else if (length > 1048576)
            {
                MsgBox.Prompt(Page, "Max length of file exceeded (max size allowed: 1 Mbyte). Please attach another file.",
                              PromptTypes.Alert);
            }
            else
            {
                Upload(extension);
            }
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
            var output = new List<String>();

            // An empty path, or one outside the import folder, just resets the page without a
            // message. A failed import shows the joined output lines as the error text. Success
            // resets everything, including the hidden path, so the same file cannot be imported
            // again without a new upload.
            if (String.IsNullOrEmpty(hidFilePath.Value) || !IsInImportFolder(hidFilePath.Value))
            {
                Reset();
                return;
            }
            else if (!Import(output))
            {
                MsgBox.Prompt(Page, "Fail to import record.",
                              PromptTypes.Alert);
                Reset(string.Join("<br/>", output));
            }
            else
            {
                MsgBox.Prompt(Page, string.Format("Record has been imported."),
                              PromptTypes.Alert);
                Reset();
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("AdjustEntitlement.aspx?" +
                              EncryptUtil.AesEncrypt("role=" + Credential.Role));
        }

        #endregion

        #region Method : InitControls

        private void InitControls()
        {
            if (String.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Adjust Entitlement Import";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

            // Opens the static template in a new window on the client and returns false, so
            // clicking download causes no postback.
            btnDownload.OnClientClick = "try { window.open('../Template/Import/ENTITLE.xls','_blank'); } catch(e){ } return false;";
        }

        #endregion

        #region Method : Reset

        /// <summary>
        /// Returns the page to its state before upload, with import disabled and the path cleared.
        /// The preview area stays visible only to show a non-empty message, and the log area only
        /// while it holds child controls.
        /// </summary>
        private void Reset(string message = "")
        {
            btnImport.Enabled = false;
            divPreview.Visible = !String.IsNullOrEmpty(message);
            divLog.Visible = divLog.HasControls();

            hidFilePath.Value = String.Empty;
            lblErrorMsg.Text = message;
        }

        #endregion

        #region Method : Upload

        private void Upload(string extension)
        {
            // The saved name is ENTITLE_ followed by the local time to the second and the
            // extension, e.g. ENTITLE_yyyyMMddHHmmss.xls, inside the import folder that
            // IsInImportFolder later checks.
            var serverPath = Lorrerex.Solution.Claim.Web.Base.Core.Utils.WebPathUtil.ServerMapPath(
                Lorrerex.Solution.Claim.Web.Base.Core.Utils.WebPathUtil.TemplateImportPath + "/ENTITLE_" + DateTime.Now.ToString("yyyyMMddHHmmss") + extension);

            txtUpload.PostedFile.SaveAs(serverPath);
            hidFilePath.Value = serverPath;

            // Import is enabled and the preview built only if the file is present after saving.
            if (File.Exists(serverPath))
            {
                btnImport.Enabled = true;
                divPreview.Visible = true;

                Preview(extension);
            }
        }

        /// <summary>
        /// Resolves the import folder from the same ENTITLE_ prefix that Upload uses and requires
        /// the candidate's full path to start with it. A separator is appended first, so a folder
        /// named Import matches Import\ENTITLE_x.xls but not a sibling such as ImportOld\x.xls. Any
        /// exception during path resolution counts as outside the folder.
        /// </summary>
        private static bool IsInImportFolder(string path)
        {
            try
            {
                string folder = Path.GetFullPath(Path.GetDirectoryName(
                    Lorrerex.Solution.Claim.Web.Base.Core.Utils.WebPathUtil.ServerMapPath(
                        Lorrerex.Solution.Claim.Web.Base.Core.Utils.WebPathUtil.TemplateImportPath + "/ENTITLE_")));
                folder = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Method : Preview

        private void Preview(string extension)
        {
            string error = string.Empty;
            // GetDataSet returns null when reading fails, and it can also put a message in error
            // while still returning tables.
            var ds = ExcelUtil.GetDataSet(extension, hidFilePath.Value, ref error);

            if (ds == null)
            {
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", error),
                              PromptTypes.Alert);
                Reset();
                return;
            }
            // Unlike Import, which checks only for a null data set or zero tables, the preview
            // also rejects a workbook whose read produced error text; it clears the path, so
            // import stays disabled.
            if ((ds.Tables.Count == 0) || !String.IsNullOrEmpty(error))
            {
                MsgBox.Prompt(Page, !String.IsNullOrEmpty(error) ? error : "No records found.",
                              PromptTypes.Alert);
                Reset();
                return;
            }

            // Each sheet becomes a titled grid whose columns are generated from the sheet's
            // headers, so the user sees the same columns that Import reads.
            foreach (DataTable dt in ds.Tables)
            {
                var lblSheetName = new Label() { Text = "Sheet Name: " + dt.TableName, CssClass = "title-bar" };
                divPreview.Controls.Add(lblSheetName);

                var gv = new CustomGridView
                {
                    ID = "gv" + dt.TableName,
                    DataSource = dt,
                    AllowPaging = false,
                    AddEmptyHeaders = false,
                    AutoGenerateColumns = true,
                    SkinID = "CustomGridViewDefault",
                    EmptyDataText = "No Record Found.",
                    RowStyle = { HorizontalAlign = HorizontalAlign.Center }
                };

                gv.PagerSettings.Visible = false;
                gv.Attributes.Add("width", "100%");
                gv.DataBind();
                divPreview.Controls.Add(gv);
                divPreview.Controls.Add(new LiteralControl("<br />"));
            }

            lblErrorMsg.Text = string.Empty;
            MsgBox.Prompt(Page, "Please check every record is inserted correctly.",
                            PromptTypes.Alert);
        }

        #endregion

        #region Method : Import

        /// <summary>
        /// Rereads the saved workbook instead of using the preview grids, so the rows imported come
        /// from the file on disk at hidFilePath. Returns false for a null or empty data set, and
        /// otherwise true unless output holds any entries.
        /// </summary>
        private bool Import(List<string> output)
        {
            string extension = Path.GetExtension(hidFilePath.Value);
            string error = string.Empty;

            DataSet ds = ExcelUtil.GetDataSet(extension, hidFilePath.Value, ref error);

            if (ds == null)
            {
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "read excel", error),
                              PromptTypes.Alert);
                Reset();
                return false;
            }
            if (ds.Tables.Count == 0)
            {
                MsgBox.Prompt(Page, !String.IsNullOrEmpty(error) ? error : "No records found.",
                              PromptTypes.Alert);
                Reset();
                return false;
            }

             var em = new EntitlementManager(Credential);
             
             foreach (DataTable dt in ds.Tables)
             {
                 foreach (DataRow dr in dt.Rows)
                 {
                     // Every sheet needs the columns YEAR, EMP_NO, CLAIM_CODE and AMOUNT; a
                     // missing column makes the DataRow indexer throw.
                     var entity = new EmpClaimEntity()
                     {
                         Year = Lorrerex.Misc.Extensions.ToTrim(dr["YEAR"]),
                         EmpNo = Lorrerex.Misc.Extensions.ToTrim(dr["EMP_NO"]),
                         ClaimCode = Lorrerex.Misc.Extensions.ToTrim(dr["CLAIM_CODE"]),
                         Entitlement = Lorrerex.Misc.Extensions.ToDouble(dr["AMOUNT"]),
                     };
                     // Passing null as the id finds the employee and claim code's records of the year
                     // and the one before; only the row of the sheet's year is updated.
                     var tbEm = em.GetAdjustEntitlement(entity.Year.ToInt(), entity.EmpNo, entity.ClaimCode, null);
                     // A null table counts as no match. When rows match, the first row for the
                     // sheet's year supplies the ID to update; otherwise the entity is inserted
                     // without an ID.
                     var drArr = tbEm != null ? tbEm.Select("YEAR='" + entity.Year + "'") : new DataRow[0];
                     if (drArr.Length > 0)
                     {
                         entity.Id = Lorrerex.Solution.Claim.Core.Extensions.ToInt32(drArr[0]["ID"]);
                         Handler.Update(entity, null, false);
                     }
                     else Handler.Insert(entity, null, false);

                 }
             }

            if (output.Count > 0)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
