/*
 * Admin-only audit log search over the signed-in module's log records. On first load it sets both
 * dates to today, fills the location and operation filters from values found in those records, and
 * binds the matching records to a paged grid. Search, paging and the first load all go through
 * BindData, which rereads every filter control. It then walks each grid row to wire error pop-ups,
 * hide details for deletes, and show download links only for attachments that exist under the
 * configured audit folder. Export adds the detail rows and sends both tables to an XLS report, and
 * FILE row commands stream an attachment back, unpacking .zip files through AttachUtil.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Entities;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Web.Base.Reports;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    [Role("admin")]
    public class BaseLogAudit : BasePage
    {
        #region WebControl

        protected global::Lorrerex.Web.Controls.BaseUiDialog uiDialog;

        protected global::System.Web.UI.WebControls.Label lblLocation;

        protected global::System.Web.UI.WebControls.DropDownList ddlLocation;

        protected global::System.Web.UI.WebControls.Label lblOperation;

        protected global::System.Web.UI.WebControls.DropDownList ddlOperation;

        protected global::System.Web.UI.WebControls.Label lblDateRange;

        protected BaseUiDatePicker txtStartDate;

        protected BaseUiDatePicker txtEndDate;

        protected global::System.Web.UI.WebControls.Label lblUserId;

        protected global::System.Web.UI.WebControls.TextBox txtUserId;

        protected global::System.Web.UI.WebControls.Label lblKey1;

        protected global::System.Web.UI.WebControls.TextBox txtKey1;

        protected global::System.Web.UI.WebControls.Label lblKey2;

        protected global::System.Web.UI.WebControls.TextBox txtKey2;

        protected global::System.Web.UI.WebControls.Label lblKey3;

        protected global::System.Web.UI.WebControls.TextBox txtKey3;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnExport;

        /// <summary>
        /// BindGridView looks up hidFile, lblFile, lblTableName, lblAction, dvDetail, dvLink,
        /// ibtnError, lblError and ibtnDownload in every row by ID and reads cell 9 by index, using
        /// the results directly, so the grid template must supply all of them or binding throws.
        /// </summary>
        protected BaseCustomGridView gvAuditLog;

        protected BaseCustomPager custPager;

        #endregion

        #region Event

        /// <summary>
        /// Only the first request sets defaults and fills the lists; on postbacks view state keeps
        /// the user's chosen filters, so the click handlers read what the user picked rather than
        /// reset values.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                FillDdlLocation();
                FillDdlOperation();
                BindData();
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // The detail query below carries the module, action, date, user and location filters
            // but not Key1 to Key3, which only GetRecord applies.
            var data = GetRecord();

            RecordDetailParam param = new RecordDetailParam();
            // Links detail rows to LOG_RECORD through the LINK_ID and ID fields so the detail
            // query can be tied to parent records.
            param.Child = new ChildItem
            {
                TableName = "LOG_RECORD",
                ParentField = "LINK_ID",
                ChildField = "ID"
            };
            param.Query.Module = SignInToken.Module;
            param.Query.Action = ddlOperation.SelectedValue;
            param.Query.GreaterEqualDate = txtStartDate.Text.ToDateTimeNull();
            param.Query.LesserEqualDate = txtEndDate.Text.ToDateTimeNull();
            // Trimmed and upper-cased the same way as in GetRecord, so both exported tables are
            // filtered on the same user value.
            param.Query.UserId = txtUserId.Text.Trim().ToUpper();
            param.Query.Location = ddlLocation.SelectedValue.Trim();

            var dataDtl = new RecordDetailHandler(Credential).Get(param);

            // The two tables are told apart inside the DataSet by these names, DATA for the
            // records and DATA2 for their details.
            data.TableName = "DATA";
            dataDtl.TableName = "DATA2";

            // Copies are added because a DataTable can belong to only one DataSet; the originals
            // are disposed once copied.
            DataSet ds = new DataSet();
            ds.Tables.Add(data.Copy());
            ds.Tables.Add(dataDtl.Copy());

            data.Dispose();
            dataDtl.Dispose();

            GenerateReport(ds);
        }

        /// <summary>
        /// The pager's page number is 1-based and GridView.PageIndex is 0-based: page 3 becomes
        /// index 2, and 0 or a negative number becomes index 0. Grid and pager share the new page
        /// size before BindData reruns the query.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            this.gvAuditLog.PageSize = e.CurrentPageSize;
            this.custPager.PageSize = e.CurrentPageSize;
            this.gvAuditLog.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            BindData();
        }


        /// <summary>
        /// CommandArgument is the app-relative link path that BindGridView stored on the download
        /// button. MapPath turns it into a physical path, and IsInAuditFolder stops the command
        /// before any file is read when that path falls outside the configured audit folder.
        /// </summary>
        protected void gvAuditLog_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "FILE")
            {
                string virtualFile = e.CommandArgument.ToString().Trim();
                string phyFile = Server.MapPath(virtualFile);

                if (!IsInAuditFolder(phyFile))
                {
                    return;
                }

                var filePath = new System.IO.FileInfo(phyFile);

                string ext = filePath.Extension.ToLower();
                string fileName = filePath.Name.ToLower();
                byte[] file = null;

                // For .zip files fileName is cleared and passed by ref together with errmsg, so
                // the name sent to the browser comes back from AttachUtil.Download, and any
                // message it returns is shown as an error prompt.
                if (ext.Equals(".zip"))
                {
                    string errmsg = "";
                    fileName = "";
                    string filePathStr = System.IO.Path.GetDirectoryName(phyFile) + "\\";

                    file = AttachUtil.Download(phyFile, filePathStr, "ATTACHMENT_KEY_PLACEHOLDER", ref fileName, ref errmsg);

                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        MsgBox.Prompt(this, errmsg, PromptTypes.Error, null, PromptActions.None, null, null);
                    }
                }
                else
                {
                    // Any other extension is sent as raw bytes under its own lower-cased file
                    // name.
                    file = System.IO.File.ReadAllBytes(phyFile);
                }

                // Nothing is written when no bytes came back. Spaces become underscores because
                // the name goes unquoted into Content-Disposition, and Response.End stops the
                // request so the page's own markup is not appended after the file.
                if (file != null)
                {
                    fileName = fileName.Replace(" ", "_");
                    System.Web.HttpContext.Current.Response.Clear();
                    System.Web.HttpContext.Current.Response.AddHeader("content-disposition", "attachment;filename=" + fileName);
                    System.Web.HttpContext.Current.Response.BinaryWrite(file);
                    System.Web.HttpContext.Current.Response.End();
                }
            }
        }

        /// <summary>
        /// Each data row's dialog URL carries "id=&lt;record ID&gt;" run through AesEncrypt, for
        /// example id=42 encrypted. The details page reads the id key from RequestKeys.
        /// </summary>
        protected void gvAuditLog_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                BaseUiDialog ud = (BaseUiDialog)e.Row.FindControl("ud");

                if (ud != null)
                {
                    string param = "id=" + drv["ID"]?.ToString();

                    param = EncryptUtil.AesEncrypt(param);

                    ud.Url = "LogAuditDetails.aspx?" + param;
                }
            }

        }
        #endregion

        #region Protected
        /// <summary>
        /// Returns false when AuditFilePath is missing or empty. Both paths go through GetFullPath,
        /// which resolves relative segments such as "..". The base gets a trailing backslash so
        /// that a base of C:\Audit accepts C:\Audit\x\a.txt but rejects C:\AuditOld\a.txt. The
        /// prefix comparison ignores case.
        /// </summary>
        private static bool IsInAuditFolder(string phyFile)
        {
            string basePath = ConfigurationManager.AppSettings["AuditFilePath"];
            if (string.IsNullOrEmpty(basePath)) return false;

            string baseFull = System.IO.Path.GetFullPath(basePath);
            if (!baseFull.EndsWith("\\")) baseFull += "\\";

            string fullPath = System.IO.Path.GetFullPath(phyFile);
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds an XLS report from the AuditLog.xls template, taking the date range from the
        /// pickers' CalendarDate values. The provider's Path points at the physical
        /// ~/Template/Report/ folder.
        /// </summary>
        private void GenerateReport(DataSet ds)
        {
            BaseReportParam param = new BaseReportParam
            {
                ReportId = -1,
                ReportName = "AuditLog",
                ReportFormat = ReportFormat.XLS,
                Template = "AuditLog.xls",
                Data = ds,
                StartDate = this.txtStartDate.CalendarDate,
                EndDate = this.txtEndDate.CalendarDate,
            };

            BaseWebReportProvider provider = new BaseWebReportProvider
            {
                Credential = this.Credential,
                Path = System.Web.HttpContext.Current.Request.MapPath("~/Template/Report/"),
            };

            provider.Generate(param);
        }

        /// <summary>
        /// Both pickers start at today's short date string in the server culture, so the first bind
        /// covers only today. GetRecord turns this text back into dates with ToDateTimeNull.
        /// </summary>
        private void InitControls()
        {
            txtStartDate.Text = DateTime.Now.ToShortDateString();
            txtEndDate.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Each returned row becomes one item with the trimmed LOCATION as both text and value.
        /// "All" with an empty value is always inserted at index 0, even when the query returns
        /// null, and that empty value is what GetRecord then passes as Location.
        /// </summary>
        private void FillDdlLocation()
        {
            ddlLocation.Items.Clear();

            DataTable dtLocation = GetLocation();

            if (dtLocation != null)
            {
                ddlLocation.Items.AddRange((from m in dtLocation.AsEnumerable()
                                            select new ListItem
                                            {
                                                Text = m["LOCATION"].ToTrim(),
                                                Value = m["LOCATION"].ToTrim()
                                            }).ToArray());

                dtLocation.Dispose();
            }
            ddlLocation.Items.Insert(0, new ListItem("All", ""));
        }

        /// <summary>
        /// Works like FillDdlLocation but over the ACTION field, again with "All" and an empty
        /// value at index 0.
        /// </summary>
        private void FillDdlOperation()
        {
            ddlOperation.Items.Clear();

            DataTable dtOperation = GetOperation();

            if (dtOperation != null)
            {
                ddlOperation.Items.AddRange((from m in dtOperation.AsEnumerable()
                                             select new ListItem
                                             {
                                                 Text = m["ACTION"].ToTrim(),
                                                 Value = m["ACTION"].ToTrim()
                                             }).ToArray());

                dtOperation.Dispose();
            }

            ddlOperation.Items.Insert(0, new ListItem("All", ""));

        }
        
        /// <summary>
        /// Requests only the LOCATION field of the module's records, ordered by location; any value
        /// that comes back more than once also appears more than once in the list.
        /// </summary>
        private DataTable GetLocation()
        {
            RecordParam param = new RecordParam();
            param.Field = RecordParam.Fields.LOCATION;
            param.Query.Module = SignInToken.Module;
            param.OrderBy = RecordParam.OrderBys.LOCATION;

            var dtLocation = new BaseHandler(Credential).Get<RecordEntity>(param, null);

            return dtLocation;
        }

        private DataTable GetOperation()
        {
            RecordParam param = new RecordParam();
            param.Field = RecordParam.Fields.ACTION;
            param.Query.Module = SignInToken.Module;
            param.OrderBy = RecordParam.OrderBys.ACTION;

            var dtOperation = new BaseHandler(Credential).Get<RecordEntity>(param, null);

            return dtOperation;
        }

        /// <summary>
        /// Reads every filter directly from the controls, so it depends on view state having
        /// restored them; BindData and export both call it. Key1 to Key3 are trimmed only, while
        /// UserId is also upper-cased.
        /// </summary>
        private DataTable GetRecord()
        {
            RecordParam param = new RecordParam();
            param.Query.Module = SignInToken.Module;
            param.Query.Action = ddlOperation.SelectedValue;
            param.Query.GreaterEqualDate = txtStartDate.Text.ToDateTimeNull();
            param.Query.LesserEqualDate = txtEndDate.Text.ToDateTimeNull();
            param.Query.UserId = txtUserId.Text.Trim().ToUpper();
            param.Query.Location = ddlLocation.SelectedValue.Trim();

            param.Query.Key1 = txtKey1.Text.Trim();
            param.Query.Key2 = txtKey2.Text.Trim();
            param.Query.Key3 = txtKey3.Text.Trim();

            var data = new BaseHandler(Credential).Get<RecordEntity>(param, null);

            return data;
        }

        /// <summary>
        /// BindGridView has to run after DataBind because it walks the rows DataBind created. A
        /// null result hides the grid instead of failing.
        /// </summary>
        private void BindData()
        {

            DataTable result = GetRecord();

            this.custPager.SetPager(result, null, this.gvAuditLog);

            this.gvAuditLog.Visible = result != null;
            this.gvAuditLog.DataSource = result;
            this.gvAuditLog.DataBind();

            BindGridView();
        }

        protected void BindGridView()
        {
            // Becomes false when any row's attachment path fails the MapPath check below, so one
            // error prompt is shown after the loop instead of one per row.
            bool exists = true;
            for (int i = 0; this.gvAuditLog.Rows.Count > i; i++)
            {
                HiddenField hidFile = ((HiddenField)this.gvAuditLog.Rows[i].FindControl("hidFile"));
                Label lblFile = ((Label)this.gvAuditLog.Rows[i].FindControl("lblFile"));
                Label lblTableName = ((Label)this.gvAuditLog.Rows[i].FindControl("lblTableName"));
                Label lblAction = ((Label)this.gvAuditLog.Rows[i].FindControl("lblAction"));
                System.Web.UI.HtmlControls.HtmlGenericControl dvDetail = (System.Web.UI.HtmlControls.HtmlGenericControl)this.gvAuditLog.Rows[i].FindControl("dvDetail");
                System.Web.UI.HtmlControls.HtmlGenericControl dvLink = (System.Web.UI.HtmlControls.HtmlGenericControl)this.gvAuditLog.Rows[i].FindControl("dvLink");
                LinkButton ibtnError = ((LinkButton)this.gvAuditLog.Rows[i].FindControl("ibtnError"));
                Label lblError = ((Label)this.gvAuditLog.Rows[i].FindControl("lblError"));
                LinkButton ibtnDownload = ((LinkButton)this.gvAuditLog.Rows[i].FindControl("ibtnDownload"));
                // Cell 9 holds the record's date text. When it parses as a date it picks the year
                // and month folders; otherwise the current year and month are used.
                string seqid = this.gvAuditLog.Rows[i].Cells[9].Text.Trim();

                // The error button appears only for rows whose hidden error label has text, and
                // clicking it opens that text in a dialog.
                if (!string.IsNullOrEmpty(lblError.Text.Trim()))
                {
                    ibtnError.Visible = true;
                    ibtnError.OnClientClick = GetErrorLink(lblError.Text.ToTrim());
                }
                else
                {
                    ibtnError.Visible = false;
                }


                // Delete rows keep the detail block in the markup but hide it with an inline
                // display:none.
                if (lblAction.Text.Trim().ToUpper().Equals("DELETE")) dvDetail.Attributes.Add("style", "display:none;");

                // Rows without an attachment name hide the link block and skip all path work.
                dvLink.Visible = !string.IsNullOrEmpty(hidFile.Value.Trim());
                if (string.IsNullOrEmpty(hidFile.Value.Trim())) continue;
                string fileName = hidFile.Value.Trim().ToString();
                string tableName = lblTableName.Text.Trim();
                string filePathStr = "";

                if (ConfigurationManager.AppSettings["AuditFilePath"] != null) filePathStr = ConfigurationManager.AppSettings["AuditFilePath"];
                bool isfilepath = false;

                if (!string.IsNullOrEmpty(filePathStr))
                {
                    string lastchar = filePathStr.Substring(filePathStr.Length - 1, 1);
                    if (lastchar != "\\")
                    {
                        filePathStr += "\\";
                    }
                    isfilepath = true;
                }


                // The attachment path is AuditFilePath\Company\yyyy\MM\TableName\fileName, with
                // illegal characters removed from the company and table parts, for example
                // D:\Audit\CO1\yyyy\MM\ORDERS\a.pdf.
                if (isfilepath)
                {
                    string companyPath = (filePathStr) + Lorrerex.Misc.Utils.StrUtil.RemoveIllegalChars(this.Credential.Company);
                    string yearPath = companyPath + "\\" + System.DateTime.Now.Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    string monthPath = yearPath + "\\" + System.DateTime.Now.ToString("MM");



                    if (seqid.IsDateTime())
                    {
                        yearPath = companyPath + "\\" + seqid.ToDateTime().Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        monthPath = yearPath + "\\" + seqid.ToDateTime().ToString("MM");
                    }

                    if (!string.IsNullOrEmpty(tableName))
                    {
                        string tableFilePath = monthPath + "\\" + Lorrerex.Misc.Utils.StrUtil.RemoveIllegalChars(tableName);
                        string attFilePath = tableFilePath + "\\" + fileName;
                        // Both strings come from the upper-cased physical path with the
                        // application's physical root removed: virtualPath starts with ~/ for
                        // MapPath, and linkpath has no prefix and becomes the download
                        // CommandArgument. If the audit folder is not under the application root,
                        // the replace changes nothing, and the check below fails.
                        string virtualPath = (attFilePath).ToUpper().Replace((Request.ServerVariables["APPL_PHYSICAL_PATH"]).ToUpper(), "~/").Replace("\\", "/");
                        string linkpath = (attFilePath).ToUpper().Replace((Request.ServerVariables["APPL_PHYSICAL_PATH"]).ToUpper(), "").Replace("\\", "/");

                        bool isFileAccessOk;
                        try
                        {
                            // Mapping virtualPath back must give the same physical path, compared
                            // in upper case. If MapPath throws, the check counts as failed.
                            isFileAccessOk = (Server.MapPath(virtualPath).ToUpper().Equals(attFilePath.ToUpper()));
                        }
                        catch (Exception) { isFileAccessOk = false; }

                        if (!isFileAccessOk)
                        {
                            exists = false;
                        }

                        // The download button shows only when the file exists and the round trip
                        // matched; otherwise the link block is hidden and lblFile is shown
                        // instead.
                        if (System.IO.File.Exists(attFilePath) && isFileAccessOk)
                        {
                            ibtnDownload.Visible = true;
                            ibtnDownload.CommandArgument = linkpath;
                        }
                        else
                        {
                            dvLink.Visible = false;
                            ibtnDownload.Visible = false;
                            lblFile.Visible = true;
                        }

                    }
                }
            }

            if (exists == false)
            {
                MsgBox.Prompt(this, string.Format("{0} file path is missing.", "Audit"), PromptTypes.Error, null, PromptActions.None, null, null);
            }
        }

        /// <summary>
        /// Returns OnClientClick script that opens an "Error" dialog with the HTML-encoded text and
        /// returns false so the click does not post back. Derived pages can override it.
        /// </summary>
        public virtual String GetErrorLink(string error)
        {
            string script = "javascript:$OpenDialog('Error', { htmlContent: '" + Server.HtmlEncode(error) + "'}); return false;";

            return script;
        }



        #endregion
    }

}
