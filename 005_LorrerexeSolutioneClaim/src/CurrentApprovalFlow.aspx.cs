/*
 * Lists employee approval flows in a paged grid, lets a row's supervisor and STANDIN codes be
 * edited or the row deleted, and bulk-loads new flows from an uploaded .xls sheet. Every refresh
 * goes through Bind: GetData fetches rows for the chosen flow group and query, an optional text
 * filter narrows them in memory, and BindData hands the result to the pager and grid. The grid's
 * row dropdowns draw from Setup, an employee list kept in ViewState after its first load.
 * Uploading spans three postbacks (save the file, preview it, save its rows), linked by a hidden
 * field holding the saved path, which preview and save both recheck.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class CurrentApprovalFlow : FrontEndBasePage
    {
        /// <summary>
        /// Holds the saved upload's path only for the current request; later postbacks get the path
        /// from hidFilePath instead.
        /// </summary>
        private string _sPath;

        /// <summary>
        /// Filled by GetData, replaced by the filtered copy in Bind, read by BindData; it is not
        /// kept across postbacks, so each handler that redraws the grid calls Bind.
        /// </summary>
        public DataTable EmpApprovalFlow;

        /// <summary>
        /// Read once per dropdown on each grid row during binding, so the query runs only on the
        /// first access and later reads, including on postbacks, come from ViewState.
        /// </summary>
        public DataTable Setup
        {
            get
            {
                // When the adapter returns null nothing is cached and null is returned, so the
                // next access queries again.
                if (ViewState["SetupData"] == null)
                {
                    OpenDB();
                    DataTable dt = null;
                    var ada = new SetupTableAdapter();
                    var args = new SetupTableAdapter.Parameter
                    {
                        Query = 
                    {
                        dtLogin = LoginSession.LoginDate.ToDateTime(),
                        IsEnabledLvAppr = EClaimSession.EnableLvAppr,
                        Company = LoginSession.Company,
                        ShowTerminated = EClaimSession.ShowTerminatedSup
                    }
                    };
                    var iSetupTable = ada.GetSetupTable(ref DbConn, args);
                    if (iSetupTable != null)
                    {
                        dt = iSetupTable.IEnumToDt();
                        // The blank row at index 0 gives each dropdown an empty first choice with
                        // value "", which the row binding selects before trying the row's own
                        // code.
                        DataRow blank = dt.NewRow();
                        blank["sEmpID"] = "";
                        blank["sEmpName"] = "";
                        dt.Rows.InsertAt(blank, 0);

                        ViewState.Add("SetupData", dt);
                    }
                    CloseDB();
                    return dt;
                }
                return (DataTable)ViewState["SetupData"];
            }
        }

        /// <summary>
        /// Runs setup only on the first request; postbacks rely on their event handlers to call
        /// Bind.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Valrobex sessions show 500 rows per page.
                if (EClaimSession.IsValrobex)
                {
                    custPager.PageSize = 500;
                }

                OpenDB();
                InitializeControl();
                FillDdl();

                // The session default is applied only when it matches an item's text;
                // ClearSelection comes first because a DropDownList with two selected items throws
                // when rendered.
                if (!string.IsNullOrEmpty(EClaimSession.SearchDefault)
                    && ddlSearch.Items.FindByText(EClaimSession.SearchDefault) != null)
                {
                    ddlSearch.ClearSelection();
                    ddlSearch.Items.FindByText(EClaimSession.SearchDefault).Selected = true;
                }
                CloseDB();
                // Called after CloseDB because Bind opens and closes the connection itself.
                Bind();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        /// <summary>
        /// The in-memory filter applies only when a search column is chosen and the trimmed text is
        /// not empty; for column EMP_NAME and text O'Neil the filter becomes EMP_NAME like
        /// '%O''Neil%'.
        /// </summary>
        private void Bind()
        {
            OpenDB();
            GetData();
            if (!string.IsNullOrEmpty(ddlSearch.SelectedValue) && !string.IsNullOrEmpty(txtSearch.Text.Trim()) && EmpApprovalFlow != null)
            {
                DataView dataView = new DataView(EmpApprovalFlow)
                {
                    RowFilter = ddlSearch.SelectedValue + " like '%" + EscapeLikeValue(txtSearch.Text.Trim()) + "%'"
                };
                // ToTable copies just the matching rows, so the pager and grid see the filtered
                // set as the whole result.
                EmpApprovalFlow = dataView.ToTable();
            }
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Makes the search text match literally inside a RowFilter LIKE: wildcard and bracket
        /// characters are wrapped in brackets and single quotes are doubled, so "50%" becomes
        /// "50[%]" and "a]b" becomes "a[]]b".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var sb = new StringBuilder(value.Length);
            foreach (var ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                {
                    sb.Append('[').Append(ch).Append(']');
                }
                else if (ch == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Ticking chkDuplicate disables and empties the query dropdown, so the duplicate lookup is
        /// sent with an empty query value and the chosen flow group.
        /// </summary>
        public void GetData()
        {
            ddlQuery.Enabled = !chkDuplicate.Checked;
            if (chkDuplicate.Checked)
            {
                ddlQuery.SelectedValue = string.Empty;
            }
            var ada = new EmpApprovalFlowAdapter();
            var args = new EmpApprovalFlowAdapter.Parameter
            {
                Query =
                {
                    dtLogin = LoginSession.LogDateTime.ToDateTime(),
                    FlowGroup = ddlFlowGroup.SelectedValue.Trim(),
                    FlowQuery = ddlQuery.SelectedValue.Trim(),
                    CheckDuplicate = chkDuplicate.Checked
                }
            };
            EmpApprovalFlow = ada.GetEmpApprovalFlow(ref DbConn, args);
        }

        public void BindData()
        {
            custPager.SetPager(EmpApprovalFlow, null, gvApproval);
            gvApproval.DataSource = EmpApprovalFlow;
            gvApproval.DataBind();
        }

        /// <summary>
        /// The pager counts pages from 1 and the grid from 0, so page 3 gives PageIndex 2 and
        /// anything below 1 gives 0; edit mode is dropped because the edited row moves off the
        /// page.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            custPager.PageSize = e.CurrentPageSize;
            gvApproval.PageSize = e.CurrentPageSize;
            gvApproval.PageIndex = (e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1);
            gvApproval.EditIndex = -1;
            Bind();
        }
        protected void gvApproval_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Expects the first control in cell 1 to be the row's link button; while a row is
                // in edit mode, every other row hides its link so only the edited row shows one.
                LinkButton linkButton = (LinkButton)e.Row.Cells[1].Controls[0];
                if (gvApproval.EditIndex > -1)
                {
                    linkButton.Visible = (gvApproval.EditIndex == e.Row.RowIndex);
                }
                DataRowView drView = (DataRowView)e.Row.DataItem;
                if (drView != null)
                {
                    var ddlSup = e.Row.FindControl("ddlSup") as DropDownList;
                    if (ddlSup != null)
                    {
                        // Index 0, the blank row, is selected before ControlUtil.SelectByValue
                        // looks for the row's SUPERVISOR_CODE among the Setup employee IDs.
                        ddlSup.DataSource = Setup;
                        ddlSup.DataTextField = "sEmpName";
                        ddlSup.DataValueField = "sEmpID";
                        ddlSup.DataBind();
                        ddlSup.SelectedIndex = 0;
                        ControlUtil.SelectByValue(ddlSup, drView["SUPERVISOR_CODE"].ToString().Trim());
                    }

                    var ddlStandIn = e.Row.FindControl("ddlStandIn") as DropDownList;
                    if (ddlStandIn != null)
                    {
                        ddlStandIn.DataSource = Setup;
                        ddlStandIn.DataTextField = "sEmpName";
                        ddlStandIn.DataValueField = "sEmpID";
                        ddlStandIn.DataBind();
                        ddlStandIn.SelectedIndex = 0;
                        ControlUtil.SelectByValue(ddlStandIn, drView["STANDIN"].ToString().Trim());
                    }

                    var lblEmpNo = e.Row.FindControl("lblEmpNo") as Label;
                    if (lblEmpNo != null)
                    {
                        lblEmpNo.Text = drView["EMP_NO"].ToString().Trim();
                    }

                    var lblEmpName = e.Row.FindControl("lblEmpName") as Label;
                    if (lblEmpName != null)
                    {
                        lblEmpName.Text = drView["EMP_NAME"].ToString().Trim();
                    }

                    var lblLevel = e.Row.FindControl("lblLevel") as Label;
                    if (lblLevel != null)
                    {
                        lblLevel.Text = drView["LEVEL"].ToString().Trim();
                    }

                    var lblSup = e.Row.FindControl("lblSup") as Label;
                    if (lblSup != null)
                    {
                        // Shows the supervisor's name, falling back to the code when the trimmed
                        // name is empty; a row with SUPERVISOR_NAME "" and SUPERVISOR_CODE "E102"
                        // shows E102.
                        var val = (!string.IsNullOrEmpty(drView["SUPERVISOR_NAME"].ToString().Trim()))
                            ? drView["SUPERVISOR_NAME"].ToString().Trim()
                            : drView["SUPERVISOR_CODE"].ToString().Trim();

                        lblSup.Text = val;
                    }
                    var lblStandIn = e.Row.FindControl("lblStandIn") as Label;
                    if (lblStandIn != null)
                    {
                        // Same name-then-code fallback as the supervisor label, using STANDIN_NAME
                        // and STANDIN.
                        var val = (!string.IsNullOrEmpty(drView["STANDIN_NAME"].ToString().Trim()))
                            ? drView["STANDIN_NAME"].ToString().Trim()
                            : drView["STANDIN"].ToString().Trim();

                        lblStandIn.Text = val;
                    }

                    var lblQuery = e.Row.FindControl("lblQuery") as Label;
                    if (lblQuery != null)
                    {
                        lblQuery.Text = drView["QUERY"].ToString().Trim();
                    }
                }
            }
        }

        /// <summary>
        /// The record key is the first DataKeys value of the row; an empty key does nothing, and on
        /// failure the grid is not rebound.
        /// </summary>
        protected void gvApproval_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var sId = gvApproval.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(sId))
            {
                OpenDB();
                var upd = new EmpApprovalFlowAdapter();
                var item = new EmpApprovalFlowItem
                {
                    Id = sId.ToInt32()
                };
                if (upd.Delete(ref DbConn, item))
                {
                    gvApproval.EditIndex = -1;
                    Bind();
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Only the supervisor and STANDIN codes from the edited row's dropdowns are written, with
        /// the blank item giving "" for none.
        /// </summary>
        protected void gvApproval_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvApproval.Rows[e.RowIndex];
            var sId = gvApproval.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(sId))
            {
                OpenDB();
                var upd = new EmpApprovalFlowAdapter();
                var sSup = ((DropDownList)row.FindControl("ddlSup")).SelectedValue.Trim();
                var sStandIn = ((DropDownList)row.FindControl("ddlStandIn")).SelectedValue.Trim();

                var item = new EmpApprovalFlowItem
                {
                    sSupervisorCode = sSup,
                    sStandIn = sStandIn,
                    Id = sId.ToInt32()
                };
                if (upd.Update(ref DbConn, item))
                {
                    gvApproval.EditIndex = -1;
                    Bind();
                    MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                }
                CloseDB();
            }
        }

        protected void gvApproval_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvApproval_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvApproval.EditIndex = -1;
            Bind();
        }

        /// <summary>
        /// Rebinding after setting EditIndex makes the chosen row render in its edit layout.
        /// </summary>
        protected void gvApproval_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvApproval.EditIndex = e.NewEditIndex;
            Bind();
        }

        /// <summary>
        /// Uses the DbConn opened by Page_Load; the blank item is inserted after DataBind because
        /// binding replaces the list, and it becomes the default empty selection.
        /// </summary>
        private void FillDdl()
        {
            var ada = new ApprovalFlowGroupAdapter();
            var ada1 = new FlowQueryAdapter();

            ddlFlowGroup.DataSource = ada.Open(ref DbConn, string.Empty);
            ddlFlowGroup.DataBind();
            ddlFlowGroup.Items.Insert(0, new ListItem("", ""));

            ddlQuery.DataSource = ada1.Open(ref DbConn, string.Empty);
            ddlQuery.DataBind();
            ddlQuery.Items.Insert(0, new ListItem("", ""));
        }

        #region Upload

        private void UploadApprovalFlow()
        {
            // Names the file APPRFLOW_ plus the current time to the second, always with the .xls
            // extension, inside the Doc folder one level above the page.
            _sPath = Server.MapPath("../Doc") + "\\APPRFLOW_" + DateTime.Now.ToString("yyMMddhhmmss") + ".xls";
            UploadFile.PostedFile.SaveAs(_sPath);

            // The hidden field carries the path to the preview and save postbacks.
            hidFilePath.Value = _sPath;
            if (System.IO.File.Exists(_sPath))
            {
                btnPreviewData.Visible = true;
            }
        }

        /// <summary>
        /// GetFullPath collapses ".." segments before the prefix test, and the trailing separator
        /// keeps a sibling such as Doc2 from matching; X:\site\Doc\..\web.config resolves to
        /// X:\site\web.config and returns false. Any exception from path parsing also returns
        /// false.
        /// </summary>
        private bool IsInUploadFolder(string sPath)
        {
            if (string.IsNullOrEmpty(sPath))
            {
                return false;
            }
            try
            {
                var sBase = System.IO.Path.GetFullPath(Server.MapPath("../Doc"))
                    .TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                var sFull = System.IO.Path.GetFullPath(sPath);
                return sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A path outside the upload folder or an unreadable file leaves the panels unchanged with
        /// no message; a readable one swaps the upload panel for the preview and save panels.
        /// </summary>
        private void PreviewData_Load()
        {
            var sMessage = string.Empty;
            var sPath = hidFilePath.Value;
            if (!IsInUploadFolder(sPath))
            {
                return;
            }
            var sExt = System.IO.Path.GetExtension(sPath);
            dtgPreview.Columns.Clear();

            var ds = ImportHelper.GetDataSet(sExt, sPath, ref sMessage);
            if (ds != null)
            {
                dtgPreview.DataSource = ds;
                dtgPreview.DataBind();

                divPreviewData.Visible = true;
                divSaveData.Visible = true;
                divUploadData.Visible = false;
            }
        }
        #endregion

        #region Controls Events
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            Bind();
        }

        /// <summary>
        /// Hides the grid section and shows the upload section, with the save panel held back until
        /// a preview succeeds.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            divTop.Visible = false;
            divBottom.Visible = true;
            divSaveData.Visible = false;
        }

        /// <summary>
        /// Redirecting reloads the page as a first request, so Page_Load resets the grid and
        /// panels.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("CurrentApprovalFlow.aspx");
        }

        /// <summary>
        /// Checks run in order: a file name is present, its last three characters are XLS in any
        /// case, and its size is at most 1048576 bytes; flows.xlsx ends in LSX and is rejected.
        /// </summary>
        protected void btnUploadFile_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(UploadFile.PostedFile.FileName))
            {
                MsgBox.MsgPrompt(Page, "File cannot be empty");
                return;
            }
            if (UploadFile.PostedFile.FileName.Substring(UploadFile.PostedFile.FileName.Length - 3, 3).ToUpper().Trim() != ("XLS"))
            {
                MsgBox.MsgPrompt(Page, "Please upload an excel file.");
                return;
            }
            if (UploadFile.PostedFile.ContentLength > 1048576)
            {
                MsgBox.MsgPrompt(Page, "Max length of file exceeded (max size allowed: 1 Mbyte). Please attach another file.");
                return;
            }
            UploadApprovalFlow();
        }

        protected void btnPreviewData_Click(object sender, EventArgs e)
        {
            PreviewData_Load();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("CurrentApprovalFlow.aspx");
        }

        /// <summary>
        /// Rereads the sheet from the saved path and rechecks that path rather than using the
        /// preview's bound data.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            var sMessage = string.Empty;
            var sPath = hidFilePath.Value;
            if (!IsInUploadFolder(sPath))
            {
                return;
            }
            var sExt = System.IO.Path.GetExtension(sPath);
            var ds = ImportHelper.GetDataSet(sExt, sPath, ref sMessage);
            if (ds == null)
            {
                return;
            }

            var ada = new EmpApprovalFlowAdapter();

            OpenDB();
            var dt = ds.Tables[0];
            // Counts columns whose two-character names contain L, so a sheet with L1, L2 and L3
            // gives 3; every level number up to that count needs both an L and an S column of that
            // number.
            var iLevel = dt.Columns.Cast<DataColumn>().Where(o => o.ColumnName.Contains("L") && o.ColumnName.Length == 2).Select(o => o.ColumnName).Count();
            if (dt != null && dt.Rows.Count > 0 && iLevel > 0)
            {
                var dr = dt.Rows;
                var blnResult = true;
                foreach (DataRow row in dr)
                {
                    // Each sheet row yields one insert per level whose L cell is not empty; with
                    // L1 "E1", L2 "" and S1 "E9" a single item is inserted at level 1 with
                    // supervisor E1 and STANDIN E9.
                    for (int i = 1; i <= iLevel; i++)
                    {
                        EmpApprovalFlowItem item = new EmpApprovalFlowItem
                        {
                            sFlowGroup = row["FLOW_GROUP"].ToString().Trim(),
                            sQuery = row["QUERY"].ToString().Trim(),
                            sEmpNo = row["EMP_NO"].ToString().Trim()
                        };

                        if (!string.IsNullOrEmpty(row["S" + i].ToString().Trim()))
                        {
                            item.sStandIn = row["S" + i].ToString().Trim();
                        }

                        if (!string.IsNullOrEmpty(row["L" + i].ToString().Trim()))
                        {
                            item.dLevel = i;
                            item.sSupervisorCode = row["L" + i].ToString().Trim();
                            // Each level is inserted on its own. A failure partway ends with the
                            // error alert, and rows already inserted stay.
                            if (!ada.Insert(ref DbConn, item))
                            {
                                blnResult = false;
                            }
                        }
                    }
                }

                // On success the client alert is followed by location.replace, which reloads the
                // page; on failure the upload view stays as it is.
                if (blnResult)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "alertBox",
                              "alert('Approval Uploaded Successfully');location.replace('CurrentApprovalFlow.aspx');", true);
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Upload Record.");
                }
            }
            CloseDB();

        }
        #endregion

        /// <summary>
        /// Deleting is refused while a row is in edit mode; keys come from the rows whose cbRow
        /// checkbox WebHelper reports.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (gvApproval.EditIndex > -1)
            {
                MsgBox.MsgPrompt(Page, "Please save record before delete.");
                return;
            }
            var lstKey = WebHelper.GetGridViewDataKeysValue(gvApproval, "cbRow", 0);
            if (lstKey.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record to delete.");
                return;
            }
            OpenDB();
            var ada = new EmpApprovalFlowAdapter();

            // All stops at the first Delete that returns false, so later keys are not tried and
            // earlier deletions stay.
            var blnResult = lstKey.Select(sId => new EmpApprovalFlowItem
                {
                    Id = sId.ToInt32()
                }).All(item => ada.Delete(ref DbConn, item));
            CloseDB();

            if (blnResult)
            {
                Bind();
                MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
            }

        }

        #region DdlChange
        protected void ddlFlowGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            custPager.Reload = true;
            Bind();
        }

        protected void ddlQuery_SelectedIndexChanged(object sender, EventArgs e)
        {
            custPager.Reload = true;
            Bind();
        }
        /// <summary>
        /// Checking duplicates needs a flow group; without one the box is cleared and the grid is
        /// not rebound.
        /// </summary>
        protected void chkDuplicate_CheckedChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlFlowGroup.SelectedValue))
            {
                chkDuplicate.Checked = false;
                MsgBox.MsgPrompt(Page, "Please select Flow Group.");
                return;
            }
            custPager.Reload = true;
            Bind();
        }
        #endregion
    }
}
