using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Web.Services;
using FreeTextBoxControls;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using AjaxControlToolkit;
using System.Text;
using DataTable = System.Data.DataTable;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using WebTextEdit = Infragistics.WebUI.WebDataInput.WebTextEdit;


namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    /// <summary>
    /// Inherits from ApprovalFlowBasePage; DbConn, OpenDB, CloseDB, BindDdl, BindDdlApprover,
    /// AuditRecord, ScriptMgrMsgPrompt and the Get... data helpers called below are inherited
    /// members, not declared in this class.
    /// </summary>
    public class MaintainApprovalFlow : ApprovalFlowBasePage
    {
        #region Constant Variables

        /// <summary>
        /// ViewState keys for cached lookup tables. The setup employee list has columns sEmpID and
        /// sEmpName, the employee list comes from GetAllEmployee, the approver list carries
        /// APPROVER_CODE, and the path list carries APP_PATH_CODE plus LEVELn and STANDIN_LEVELn
        /// columns.
        /// </summary>
        private const string VsSetupEmployeeList = "VsSetupEmpList";
        private const string VsEmployeeList = "VsEmpList";
        private const string VsApproverList = "VsApproverList";
        private const string VsAppPathList = "VsAppPathList";

        /// <summary>
        /// Keys for the trimmed claim type and category tables (ID and NAME columns) and for the
        /// claim limit table (ID, LIMIT_FROM, LIMIT_TO).
        /// </summary>
        private const string VsClaimType = "VsClaimType";
        private const string VsClaimLimit = "VsClaimLimit";
        private const string VsCategory = "VsCategory";

        /// <summary>
        /// VsUpdateAf holds the staged approval flow table that row edit, add and delete change in
        /// memory until Process runs. VsRouteSetting holds a boolean that Process casts directly,
        /// so it must never be stored as another type.
        /// </summary>
        private const string VsUpdateAf = "VsUpdateAF";
        private const string VsRouteSetting = "VsRouteSetting";

        /// <summary>
        /// VsFileToken keeps the timestamp used to name an uploaded file. The session key holds the
        /// saved file path and is shared by UploadCompleted and the static GetFileName.
        /// </summary>
        private const string VsFileToken = "VsFileToken";
        private const string SessionFileUploadedToken = "SessionFileUploadedToken";

        /// <summary>
        /// Index of the gvOverview column whose header text is replaced with the category
        /// description in InitializeControl.
        /// </summary>
        private const int CategoryColIndex = 1;
        #endregion

        #region Controls

        /// <summary>
        /// Server controls bound by name to the markup. ddlLevel1 to ddlLevel10 and
        /// ddlStandInLevel1 to ddlStandInLevel10 supply the levels when a new approval path is
        /// added.
        /// </summary>
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl accordion;
        protected UpdatePanel UpdatePanel3;
        protected GridView gvClaimLimit;
        protected Label Label1;
        protected Label lblLimti1;
        protected Lorrerex.eSolution.Controls.WebNumericEdit wneClaimLimitFrom;
        protected Label Label2;
        protected Lorrerex.eSolution.Controls.WebNumericEdit wneClaimLimitTo;
        protected Label Label3;
        protected Button btnAddLimit;
        protected UpdatePanel upUpdateApprover;
        protected Label Label4;
        protected DropDownList ddlApproverFrom;
        protected Label Label5;
        protected DropDownList ddlNewApprover;
        protected CheckBox chkUpdatePendingClaim;
        protected Button btnUpdateApprover;
        protected Label Label6;
        protected DropDownList ddlAddApprover;
        protected Button btnAddApprover;
        protected Label Label7;
        protected DropDownList ddlDeleteApprover;
        protected Button btnDeleteApprover;
        protected UpdatePanel updatepanel1;
        protected TextBox txtFilterAppPath;
        protected Label Label22;
        protected GridView gvAppPath;
        protected Label lblStandInText;
        protected GridView gvStandIn;
        protected Pager custPagerAppPath;
        protected Label Label8;
        protected TextBox txtAppPathName;
        protected HtmlTable tblAppPathSetup;
        protected Label Label9;
        protected DropDownList ddlLevel1;
        protected Label Label14;
        protected DropDownList ddlStandInLevel1;
        protected Label Label10;
        protected DropDownList ddlLevel2;
        protected Label Label15;
        protected DropDownList ddlStandInLevel2;
        protected Label Label11;
        protected DropDownList ddlLevel3;
        protected Label Label16;
        protected DropDownList ddlStandInLevel3;
        protected Label Label12;
        protected DropDownList ddlLevel4;
        protected Label Label17;
        protected DropDownList ddlStandInLevel4;
        protected Label Label13;
        protected DropDownList ddlLevel5;
        protected Label Label18;
        protected DropDownList ddlStandInLevel5;
        protected Label Label23;
        protected DropDownList ddlLevel6;
        protected Label Label24;
        protected DropDownList ddlStandInLevel6;
        protected Label Label25;
        protected DropDownList ddlLevel7;
        protected Label Label26;
        protected DropDownList ddlStandInLevel7;
        protected Label Label27;
        protected DropDownList ddlLevel8;
        protected Label Label28;
        protected DropDownList ddlStandInLevel8;
        protected Label Label29;
        protected DropDownList ddlLevel9;
        protected Label Label30;
        protected DropDownList ddlStandInLevel9;
        protected Label Label31;
        protected DropDownList ddlLevel10;
        protected Label Label32;
        protected DropDownList ddlStandInLevel10;
        protected Button btnAddNewAppPath;
        protected GridView gvOverview;
        protected UpdatePanel UpdatePanel4;
        protected Label Label21;
        protected DropDownList ddlAFClaimType;
        protected Label lblAFCategory;
        protected DropDownList ddlAFCategory;
        protected GridView gvApprovalFlow;
        protected Button btnAddRow;
        protected Button btnProcess;
        protected UpdatePanel updatePanelCopy;
        protected Label Label19;
        protected DropDownList ddlEmployeeFrom;
        protected Label Label20;
        protected DropDownList ddlEmployeeTo;
        protected Button btnCopy;
        protected HtmlGenericControl fsNoApproval;
        protected HtmlTable tblgvFlow;
        protected UpdatePanel UpdatePanel2;
        protected GridView gvCopyAppFlow;
        protected Pager custPager;
        protected Lorrerex.eSolution.Controls.AjaxFileUpload AsyncFileUp;
        protected HtmlInputHidden hidPath;

        #endregion

        #region Event Handler

        /// <summary>
        /// All loading runs only on the first request, and postbacks rely on the state restored
        /// from ViewState. InitialCodeTable must run before FillDdl and the Bind methods because
        /// they read its cached tables. FillDdl must run before BindApprovalFlow because that
        /// filter uses the selected claim type and category.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitializeControl();
                OpenDB();
                InitialCodeTable();
                BindClaimLimitData();
                BindGvCopyAppFlow();
                FillDdl(ref DbConn);
                BindGvAppPath();
                BindApprovalFlow();
                CloseDB();
            }
        }

        /// <summary>
        /// Each cache entry is filled only when its key is still empty, so calling this again does
        /// not query again. DbConn must already be open.
        /// </summary>
        public void InitialCodeTable()
        {
            DropDownListDataManager ddManager = new DropDownListDataManager();

            if (ViewState[VsClaimType] == null)
            {
                // Claim types come from the dropdown category list under a fixed code. The table
                // is trimmed before it is cached so that later RowFilter lookups by ID match
                // exactly.
                DataTable dtClaimType = ddManager.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();
                ViewState.Add(VsClaimType, Helper.TrimDt(dtClaimType));
            }

            if (ViewState[VsCategory] == null)
            {
                // Categories are read under the session's approval category code, the same code
                // used to label the category column and to build criteria in Process.
                DataTable dtCategory = ddManager.GetDropDownListCat(ref DbConn, EClaimSession.NewApprovalCategory, string.Empty).ToTable();
                ViewState.Add(VsCategory, Helper.TrimDt(dtCategory));
            }

            if (ViewState[VsClaimLimit] == null)
            {
                // Cached separately from the grid. gvApprovalFlow and gvOverview build their limit
                // text from this copy, while BindClaimLimitData queries again.
                DataTable dt = GetClaimLimit();
                ViewState.Add(VsClaimLimit, dt);
            }

            // The key is passed to GetAppPathData instead of storing a returned table here.
            // BindGvAppPath and the approval flow path dropdown later read the table from this
            // key.
            if (ViewState[VsAppPathList] == null) GetAppPathData(VsAppPathList, true);

            if (ViewState[VsSetupEmployeeList] == null) ViewState.Add(VsSetupEmployeeList, GetSetupTable());

            if (ViewState[VsRouteSetting] == null) ViewState.Add(VsRouteSetting, GetRouteSetting());

            if (ViewState[VsEmployeeList] == null)
            {
                ClmEmployeeAdapter employeeAdp = new ClmEmployeeAdapter();
                // Employees are fetched as of the login date. This list feeds the copy-from,
                // copy-to and new-approver dropdowns.
                DataTable dtEmployee = employeeAdp.GetAllEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), null, "TERMINATION_DATE");
                ViewState.Add(VsEmployeeList, dtEmployee);
            }
        }

        /// <summary>
        /// Turns off page caching, names the category column and label from the approval category
        /// description, and adds a browser confirm to the delete-approver button.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            gvOverview.Columns[CategoryColIndex].HeaderText = Helper.GetApprovalCategory(EClaimSession.NewApprovalCategory, "Desc");
            lblAFCategory.Text = Helper.GetApprovalCategory(EClaimSession.NewApprovalCategory, "Desc");
            btnDeleteApprover.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }

        /// <summary>
        /// Binds every selection list from the cached tables. Approver dropdowns show EMP_NO_NAME
        /// and post APPROVER_CODE. The add-approver list is the setup employee list minus anyone
        /// who is already an approver.
        /// </summary>
        public void FillDdl(ref DbConnect DbConn)
        {
            // Null when the cache is empty; BindDdl then receives a null source.
            DataTable dtEmployee = ViewState[VsEmployeeList] == null ? null : (DataTable)ViewState[VsEmployeeList];
            BindDdl(ddlEmployeeFrom, "EMP_NAME", "EMP_NO", dtEmployee, true);
            BindDdl(ddlEmployeeTo, "EMP_NAME", "EMP_NO", dtEmployee, true);
            BindDdl(ddlNewApprover, "EMP_NAME", "EMP_NO", dtEmployee, true);

            // GetApproverData is given the ViewState key. The row binders later read the approver
            // table from VsApproverList.
            DataTable dtApprover = GetApproverData(VsApproverList, true);
            BindDdl(ddlApproverFrom, "EMP_NO_NAME", "APPROVER_CODE", dtApprover, true);
            BindDdl(ddlDeleteApprover, "EMP_NO_NAME", "APPROVER_CODE", dtApprover, true);

            DataView dvAppSetup = new DataView(ViewState[VsSetupEmployeeList] == null ? null : (DataTable)ViewState[VsSetupEmployeeList]);
            // FilterApproverList returns an empty filter when there are no approvers, so every
            // setup employee stays listed. Otherwise codes already used are excluded, e.g. "sEmpID
            // NOT IN('A01','B02')".
            dvAppSetup.RowFilter = FilterApproverList(dtApprover);

            // If every setup employee is already an approver, ddlAddApprover is not bound at all,
            // and btnAddApprover_Click then stops at its index check.
            if (dvAppSetup.Count > 0)
            {
                DataTable dtEmpSetup = dvAppSetup.ToTable();
                BindDdl(ddlAddApprover, "sEmpName", "sEmpID", dtEmpSetup, true);
            }

            // Binds the approver choices using the approver table and the count 11, which matches
            // the ten levels numbered from 1.
            BindDdlApprover(dtApprover, 11);
            BindDdl(ddlAFCategory, "NAME", "ID", (DataTable)ViewState[VsCategory], true);
            BindDdl(ddlAFClaimType, "NAME", "ID", (DataTable)ViewState[VsClaimType], true);
            // "All" goes in at position 1, right after index 0. Other handlers treat index 0 as no
            // choice (SelectedIndex < 1). The value "ALL" is what Process and
            // gvOverview_RowDataBound test for.
            ddlAFClaimType.Items.Insert(1, new ListItem("All", "ALL"));
            ddlAFCategory.Items.Insert(1, new ListItem("All", "ALL"));
        }

        /// <summary>
        /// Row binder for the employee copy grid. It formats the hire date as dd-MMM-yyyy, or blank
        /// when the column is empty, and fills each row's ddlEmployeeFlow with setup employees so
        /// the user can pick whose flow to copy into that row's employee.
        /// </summary>
        protected void gvAppFlow_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow && drv != null)
            {
                Label lblJoinDate = (Label)e.Row.Cells[1].FindControl("lblJoinDate");
                lblJoinDate.Text = !string.IsNullOrEmpty(drv["HIRED_DATE"].ToString()) ? DataFormat.GetDateTimeFormat(drv["HIRED_DATE"].ToDateTime(), "dd-MMM-yyyy") : "";

                DropDownList ddlEmployeeFlow = (DropDownList)e.Row.Cells[2].FindControl("ddlEmployeeFlow");
                if (ddlEmployeeFlow != null)
                {
                    DataTable dtEmployeeList = ViewState[VsSetupEmployeeList] == null ? null : (DataTable)ViewState[VsSetupEmployeeList];
                    BindDdl(ddlEmployeeFlow, "sEmpName", "sEmpID", dtEmployeeList, true);
                }
            }
        }

        /// <summary>
        /// The ddlLevel1 to ddlLevel10 controls exist only in the row being edited, so rows in read
        /// mode skip binding. Each found dropdown lists approvers by EMP_APPROVER_CODE and
        /// preselects the stored LEVELn code when the row has one.
        /// </summary>
        protected void gvAppPath_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow && drv != null)
            {
                DataTable dtApprover = ViewState[VsApproverList] == null ? null : (DataTable)ViewState[VsApproverList];

                for (int iLoop = 1; iLoop < 11; iLoop++)
                {
                    // Level n sits in cell n+1; for example level 1 is in cell 2 and level 10 in
                    // cell 11. FindControl on a cell searches the row's naming container, so the
                    // cell index only needs to land inside the row.
                    DropDownList ddlLevel = (DropDownList)e.Row.Cells[iLoop + 1].FindControl("ddlLevel" + iLoop);
                    if (ddlLevel != null)
                    {
                        BindDdl(ddlLevel, "EMP_APPROVER_CODE", "APPROVER_CODE", dtApprover, true);
                        if (!String.IsNullOrEmpty(drv["LEVEL" + iLoop].ToString().Trim()))
                        {
                            ControlUtil.SelectByValue(ddlLevel, drv["LEVEL" + iLoop].ToString().Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting EditIndex and rebinding makes the edit template with the level dropdowns render.
        /// The data comes from the cached path list.
        /// </summary>
        protected void gvAppPath_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvAppPath.EditIndex = e.NewEditIndex;
            OpenDB();
            BindGvAppPath();
            CloseDB();
        }

        protected void gvAppPath_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow grvApprover = gvAppPath.Rows[e.RowIndex];
            // Rejects gaps in the levels. Selecting levels 1 and 3 without level 2 fails with a
            // prompt for level 2. The validator closes the connection before returning false.
            if (!ValidateApproverDropDown(grvApprover, 10, 0, "ddlLevel"))
            {
                return;
            }

            ClmAppFlowPathItem objClmAppPathItem = new ClmAppFlowPathItem
            {
                App_Path_Code = ((Label)grvApprover.Cells[1].Controls[1]).Text.Trim(),
                Level1 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel1")).SelectedValue.Trim(),
                Level2 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel2")).SelectedValue.Trim(),
                Level3 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel3")).SelectedValue.Trim(),
                Level4 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel4")).SelectedValue.Trim(),
                Level5 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel5")).SelectedValue.Trim(),
                Level6 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel6")).SelectedValue.Trim(),
                Level7 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel7")).SelectedValue.Trim(),
                Level8 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel8")).SelectedValue.Trim(),
                Level9 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel9")).SelectedValue.Trim(),
                Level10 = ((DropDownList)grvApprover.Cells[1].FindControl("ddlLevel10")).SelectedValue.Trim()
            };

            GridViewRow grvStandIn = gvStandIn.Rows[e.RowIndex];
            objClmAppPathItem.StandIn_Level1 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel1")).Text.Trim();
            objClmAppPathItem.StandIn_Level2 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel2")).Text.Trim();
            objClmAppPathItem.StandIn_Level3 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel3")).Text.Trim();
            objClmAppPathItem.StandIn_Level4 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel4")).Text.Trim();
            objClmAppPathItem.StandIn_Level5 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel5")).Text.Trim();
            objClmAppPathItem.StandIn_Level6 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel6")).Text.Trim();
            objClmAppPathItem.StandIn_Level7 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel7")).Text.Trim();
            objClmAppPathItem.StandIn_Level8 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel8")).Text.Trim();
            objClmAppPathItem.StandIn_Level9 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel9")).Text.Trim();
            objClmAppPathItem.StandIn_Level10 = ((Label)grvStandIn.Cells[1].FindControl("lblStandInLevel10")).Text.Trim();

            OpenDB();
            ClmAppFlowAdapter objClmAppPathAdapter = new ClmAppFlowAdapter();
            if (!objClmAppPathAdapter.Update(ref DbConn, false, objClmAppPathItem, false))
            {
                ScriptMgrMsgPrompt("Updating process of record failed.", true, "");
                return;
            }

            // The audit text lists only the levels that are set. For example, levels 1 and 2 give
            // " [Level 1 - A01] [Level 2 - B02]" after the path code.
            StringBuilder strAuditText = new StringBuilder();
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level1)) strAuditText.Append(" [Level 1 - " + objClmAppPathItem.Level1 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level2)) strAuditText.Append(" [Level 2 - " + objClmAppPathItem.Level2 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level3)) strAuditText.Append(" [Level 3 - " + objClmAppPathItem.Level3 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level4)) strAuditText.Append(" [Level 4 - " + objClmAppPathItem.Level4 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level5)) strAuditText.Append(" [Level 5 - " + objClmAppPathItem.Level5 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level6)) strAuditText.Append(" [Level 6 - " + objClmAppPathItem.Level6 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level7)) strAuditText.Append(" [Level 7 - " + objClmAppPathItem.Level7 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level8)) strAuditText.Append(" [Level 8 - " + objClmAppPathItem.Level8 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level9)) strAuditText.Append(" [Level 9 - " + objClmAppPathItem.Level9 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.Level10)) strAuditText.Append(" [Level 10 - " + objClmAppPathItem.Level10 + "]");
            if (!AuditRecord(string.Concat("UPDATE APPROVAL PATH - " + objClmAppPathItem.App_Path_Code + "   ", strAuditText))) return;

            // A success prompt receives Request.RawUrl; error prompts pass an empty string
            // instead.
            ScriptMgrMsgPrompt("Record updated successfully.", false, Request.RawUrl);
            CloseDB();
        }

        /// <summary>
        /// EditIndex -1 leaves edit mode. The rebind restores the read-only labels.
        /// </summary>
        protected void gvAppPath_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvAppPath.EditIndex = -1;
            OpenDB();
            BindGvAppPath();
            CloseDB();
        }

        protected void gvStandIn_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow && drv != null)
            {
                DataTable dtApprover = ViewState[VsApproverList] == null ? null : (DataTable)ViewState[VsApproverList];

                for (int iLoop = 1; iLoop < 11; iLoop++)
                {
                    DropDownList ddlLevel = (DropDownList)e.Row.Cells[iLoop + 1].FindControl("ddlStandInLevel" + iLoop);
                    if (ddlLevel != null)
                    {
                        BindDdl(ddlLevel, "EMP_APPROVER_CODE", "APPROVER_CODE", dtApprover, true);
                        if (!string.IsNullOrEmpty(drv["STANDIN_LEVEL" + iLoop].ToString().Trim()))
                        {
                            ControlUtil.SelectByValue(ddlLevel, drv["STANDIN_LEVEL" + iLoop].ToString().Trim());
                        }
                    }
                }
            }
        }

        protected void gvStandIn_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvStandIn.EditIndex = e.NewEditIndex;
            OpenDB();
            BindGvAppPath();
            CloseDB();
        }

        protected void gvStandIn_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow grvStandIn = gvStandIn.Rows[e.RowIndex];

            if (!ValidateApproverDropDown(grvStandIn, 10, 0, "ddlStandInLevel"))
            { return; }

            ClmAppFlowPathItem objClmAppPathItem = new ClmAppFlowPathItem
            {
                App_Path_Code = ((Label)grvStandIn.Cells[1].Controls[1]).Text.Trim(),
                StandIn_Level1 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel1")).SelectedValue.Trim(),
                StandIn_Level2 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel2")).SelectedValue.Trim(),
                StandIn_Level3 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel3")).SelectedValue.Trim(),
                StandIn_Level4 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel4")).SelectedValue.Trim(),
                StandIn_Level5 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel5")).SelectedValue.Trim(),
                StandIn_Level6 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel6")).SelectedValue.Trim(),
                StandIn_Level7 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel7")).SelectedValue.Trim(),
                StandIn_Level8 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel8")).SelectedValue.Trim(),
                StandIn_Level9 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel9")).SelectedValue.Trim(),
                StandIn_Level10 = ((DropDownList)grvStandIn.Cells[1].FindControl("ddlStandInLevel10")).SelectedValue.Trim()
            };

            GridViewRow grvAppPath = gvAppPath.Rows[e.RowIndex];
            objClmAppPathItem.Level1 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel1")).Text.Trim();
            objClmAppPathItem.Level2 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel2")).Text.Trim();
            objClmAppPathItem.Level3 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel3")).Text.Trim();
            objClmAppPathItem.Level4 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel4")).Text.Trim();
            objClmAppPathItem.Level5 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel5")).Text.Trim();
            objClmAppPathItem.Level6 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel6")).Text.Trim();
            objClmAppPathItem.Level7 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel7")).Text.Trim();
            objClmAppPathItem.Level8 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel8")).Text.Trim();
            objClmAppPathItem.Level9 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel9")).Text.Trim();
            objClmAppPathItem.Level10 = ((Label)grvAppPath.Cells[1].FindControl("lblLevel10")).Text.Trim();

            OpenDB();
            ClmAppFlowAdapter objClmAppPathAdapter = new ClmAppFlowAdapter();
            if (!objClmAppPathAdapter.Update(ref DbConn, false, objClmAppPathItem, true))
            {
                ScriptMgrMsgPrompt("Updating process of record failed.", true, "");
                return;
            }

            StringBuilder strAuditText = new StringBuilder();
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level1)) strAuditText.Append(" [Stand In Level 1 - " + objClmAppPathItem.StandIn_Level1 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level2)) strAuditText.Append(" [Stand In Level 2 - " + objClmAppPathItem.StandIn_Level2 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level3)) strAuditText.Append(" [Stand In Level 3 - " + objClmAppPathItem.StandIn_Level3 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level4)) strAuditText.Append(" [Stand In Level 4 - " + objClmAppPathItem.StandIn_Level4 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level5)) strAuditText.Append(" [Stand In Level 5 - " + objClmAppPathItem.StandIn_Level5 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level6)) strAuditText.Append(" [Stand In Level 6 - " + objClmAppPathItem.StandIn_Level6 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level7)) strAuditText.Append(" [Stand In Level 7 - " + objClmAppPathItem.StandIn_Level7 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level8)) strAuditText.Append(" [Stand In Level 8 - " + objClmAppPathItem.StandIn_Level8 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level9)) strAuditText.Append(" [Stand In Level 9 - " + objClmAppPathItem.StandIn_Level9 + "]");
            if (!string.IsNullOrEmpty(objClmAppPathItem.StandIn_Level10)) strAuditText.Append(" [Stand In Level 10 - " + objClmAppPathItem.StandIn_Level10 + "]");
            if (!AuditRecord(string.Concat("UPDATE APPROVAL PATH - " + objClmAppPathItem.App_Path_Code + "   ", strAuditText))) return;

            ScriptMgrMsgPrompt("Record updated successfully.", false, Request.RawUrl);
            CloseDB();
        }

        protected void gvStandIn_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvStandIn.EditIndex = -1;
            OpenDB();
            BindGvAppPath();
            CloseDB();
        }

        /// <summary>
        /// Edit mode for a claim limit row. The rebind queries the limits again through
        /// BindClaimLimitData.
        /// </summary>
        protected void gvClaimLimit_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvClaimLimit.EditIndex = e.NewEditIndex;
            OpenDB();
            BindClaimLimitData();
            CloseDB();
        }

        protected void gvClaimLimit_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
        }

        protected void gvClaimLimit_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }

        /// <summary>
        /// Leaves limit edit mode and reloads the limit grid.
        /// </summary>
        protected void gvClaimLimit_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvClaimLimit.EditIndex = -1;
            OpenDB();
            BindClaimLimitData();
            CloseDB();
        }

        /// <summary>
        /// BindApprovalFlow reuses the staged table when one exists. Entering edit mode therefore
        /// keeps any unsaved added, changed or deleted rows.
        /// </summary>
        protected void gvApprovalFlow_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvApprovalFlow.EditIndex = e.NewEditIndex;
            OpenDB();
            BindApprovalFlow();
            CloseDB();
        }

        /// <summary>
        /// Adds a delete confirm to each data row. It then fills the claim limit and approval path
        /// controls: dropdowns in the edit row, labels otherwise. Everything comes from the cached
        /// limit and path tables.
        /// </summary>
        protected void gvApprovalFlow_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Delete button
                ((LinkButton)e.Row.Cells[1].Controls[0]).OnClientClick = "return confirm('Are you sure you want to delete?');";

                if (drv != null)
                {
                    DataTable dtClaimLimit = (DataTable)ViewState[VsClaimLimit];

                    // drop down list for editing
                    DropDownList ddlClaimLimit = (DropDownList)e.Row.Cells[1].FindControl("ddlClaimLimit");
                    if (ddlClaimLimit != null)
                    { 
                        // The text is built as "from To to", e.g. "1,000.00 To 5,000.00", and the
                        // value is the limit ID. gvApprovalFlow_RowUpdating parses this text back
                        // into numbers, so the " To " separator must stay.
                        if (dtClaimLimit != null && dtClaimLimit.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtClaimLimit.Rows)
                            {
                                string limitFrom = DataFormat.GetDoubleFormat(dr["LIMIT_FROM"].ToString());
                                string limitTo = DataFormat.GetDoubleFormat(dr["LIMIT_TO"].ToString());
                                string limit = limitFrom + " To " + limitTo;

                                ddlClaimLimit.Items.Add(new ListItem(limit, dr["ID"].ToString().Trim()));
                            }
                        }

                        // An empty CLAIM_LIMIT_ID, as on a row just added by btnAddRow_Click,
                        // leaves the first limit selected.
                        if (!string.IsNullOrEmpty(drv["CLAIM_LIMIT_ID"].ToString()))
                        {
                            ControlUtil.SelectByValue(ddlClaimLimit, drv["CLAIM_LIMIT_ID"].ToString().Trim());
                        }
                    }

                    // label for non editing
                    Label lblClaimLimit = (Label)e.Row.Cells[1].FindControl("lblClaimLimit");
                    if (lblClaimLimit != null)
                    {
                        DataView dv = new DataView(dtClaimLimit);
                        if (!string.IsNullOrEmpty(drv["CLAIM_LIMIT_ID"].ToString().Trim()))
                        {
                            // ID is compared unquoted as a number. A limit ID not found in the
                            // cache leaves the label text unchanged.
                            dv.RowFilter = "ID=" + drv["CLAIM_LIMIT_ID"].ToString().Trim();
                            if (dv.Count > 0)
                            {
                                string iLimitFrom = DataFormat.GetDoubleFormat(dv[0]["LIMIT_FROM"].ToString());
                                string iLimitTo = DataFormat.GetDoubleFormat(dv[0]["LIMIT_TO"].ToString());
                                string strLimit = iLimitFrom + " - " + iLimitTo;
                                lblClaimLimit.Text = strLimit;
                            }
                        }
                    }

                    // Approval path
                    DropDownList ddlAppPath = (DropDownList)e.Row.Cells[2].FindControl("ddlAppPath");
                    if (ddlAppPath != null)
                    {
                        // Paths are both shown and posted by APP_PATH_CODE, and the stored code is
                        // preselected.
                        ddlAppPath.DataTextField = "APP_PATH_CODE";
                        ddlAppPath.DataValueField = "APP_PATH_CODE";
                        ddlAppPath.DataSource = (DataTable)ViewState[VsAppPathList];
                        ddlAppPath.DataBind();

                        if (!string.IsNullOrEmpty(drv["APP_PATH_CODE"].ToString()))
                        {
                            ControlUtil.SelectByValue(ddlAppPath, drv["APP_PATH_CODE"].ToString().Trim());
                        }
                    }

                    // label to show approval path
                    Label lblAppPath = (Label)e.Row.Cells[2].FindControl("lblAppPath");
                    if (lblAppPath != null)
                    {
                        // The same column is given as code and description, so the label shows the
                        // path code when ReturnCodeDesc finds it in the cached path list.
                        lblAppPath.Text = ReturnCodeDesc((DataTable)ViewState[VsAppPathList], drv["APP_PATH_CODE"].ToString().Trim(), "APP_PATH_CODE", "APP_PATH_CODE");
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the staged table, not the database. It finds the staged row by the grid's
        /// data key ID, copies in the chosen limit ID, the limit bounds and the path code, stores
        /// the whole table back and rebinds the current selection. Process writes it later.
        /// </summary>
        protected void gvApprovalFlow_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

            GridViewRow grvApprovalFlow = gvApprovalFlow.Rows[e.RowIndex];
            int iApprovalFlowId = gvApprovalFlow.DataKeys[e.RowIndex].Values[0].ToInt32();

            DataView dvUpdateAf = ((DataTable)ViewState[VsUpdateAf]).DefaultView;
            dvUpdateAf.RowFilter = "ID=" + iApprovalFlowId;

            if (dvUpdateAf.Count > 0)
            {
                // Controls are read by position: Controls[1] of cell 2 for the limit and of cell 3
                // for the path. The edit template layout must keep these dropdowns at those
                // positions.
                dvUpdateAf[0]["CLAIM_LIMIT_ID"] = ((DropDownList)grvApprovalFlow.Cells[2].Controls[1]).SelectedValue.Trim();

                string strClaimLimit = ((DropDownList)grvApprovalFlow.Cells[2].Controls[1]).SelectedItem.Text;
                // Recovers the numeric limits from the dropdown text, which has the form "from To
                // to", for example "1,000.00 To 5,000.00".
                strClaimLimit = strClaimLimit.Replace("To", "|");

                // After the replace, index 0 of the split is the lower bound and index 1 the
                // upper. The formatted numbers contain no letters, so only the separator is
                // replaced.
                dvUpdateAf[0]["LIMIT_FROM"] = strClaimLimit.Split('|')[0].Trim().ToDouble();
                dvUpdateAf[0]["LIMIT_TO"] = strClaimLimit.Split('|')[1].Trim().ToDouble();
                dvUpdateAf[0]["APP_PATH_CODE"] = ((DropDownList)grvApprovalFlow.Cells[3].Controls[1]).SelectedValue.Trim();
            }

            // The filter must be cleared before ToTable. Otherwise only the edited row would be
            // written back to ViewState and every other staged row would be lost.
            dvUpdateAf.RowFilter = null;
            DataTable dtUpdate = dvUpdateAf.ToTable();
            ViewState[VsUpdateAf] = dtUpdate;
            gvApprovalFlow.EditIndex = -1;

            // Shows only staged rows whose CLAIM_TYPE and CATEGORY exactly equal the current
            // selection, including the literal "ALL".
            DataView dtv = new DataView(dtUpdate);
            dtv.RowFilter = "CLAIM_TYPE='" + ddlAFClaimType.SelectedValue.Trim() + "' " +
                            "AND CATEGORY='" + ddlAFCategory.SelectedValue.Trim() + "'";

            gvApprovalFlow.DataSource = dtv.ToTable();
            gvApprovalFlow.DataBind();
        }

        /// <summary>
        /// Discards the edit by rebinding from the staged table, which still holds the values from
        /// before the edit.
        /// </summary>
        protected void gvApprovalFlow_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvApprovalFlow.EditIndex = -1;
            OpenDB();
            BindApprovalFlow();
            CloseDB();
        }

        /// <summary>
        /// Removes the row from the staged table by matching ID case-insensitively; the database is
        /// untouched until Process. Nothing happens if the staged table is null or empty.
        /// </summary>
        protected void gvApprovalFlow_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string strApprovalFlowID = gvApprovalFlow.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(strApprovalFlowID))
            {
                DataTable dtUpdateAF = (DataTable)ViewState[VsUpdateAf];
                if (dtUpdateAF != null && dtUpdateAF.Rows.Count > 0)
                {
                    // The loop runs backwards so that RemoveAt does not shift rows that are still
                    // to be checked. Any duplicate IDs are all removed.
                    for (int iLoop = dtUpdateAF.Rows.Count - 1; iLoop > -1; iLoop--)
                    {
                        if (dtUpdateAF.Rows[iLoop]["ID"].ToString().EqualsIgnoreCase(strApprovalFlowID))
                        {
                            dtUpdateAF.Rows.RemoveAt(iLoop);
                        }
                    }
                    // AcceptChanges makes the removals final in the table before it is put back
                    // into ViewState and the grid is rebound to the current selection.
                    dtUpdateAF.AcceptChanges();
                    ViewState[VsUpdateAf] = dtUpdateAF;
                    gvApprovalFlow.EditIndex = -1;

                    DataView dtv = new DataView(dtUpdateAF);
                    dtv.RowFilter = "CLAIM_TYPE='" + ddlAFClaimType.SelectedValue.Trim() + "' " +
                                    "AND CATEGORY='" + ddlAFCategory.SelectedValue.Trim() + "'";
                    gvApprovalFlow.DataSource = dtv.ToTable();
                    gvApprovalFlow.DataBind();
                }
            }
        }

        /// <summary>
        /// Approval flow summary datagrid
        /// </summary>
        protected void gvOverview_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Turns stored codes into display text. "ALL" becomes "All". Other claim type and
            // category IDs are looked up as quoted strings in the cached tables, and the label
            // stays unchanged when there is no match. The limit shows as, for example, "1,500.00 -
            // 3,000.00".
            DataRowView drv = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow && drv != null)
            {
                // Claim type Label
                Label lblClaimType = (Label)e.Row.Cells[0].FindControl("lblClaimType");
                if (lblClaimType != null)
                {
                    if (drv["CLAIM_TYPE"].ToString().EqualsIgnoreCase("ALL"))
                    {
                        lblClaimType.Text = "All";
                    }
                    else
                    {
                        DataView dv = new DataView((DataTable)ViewState[VsClaimType]);
                        dv.RowFilter = "ID='" + drv["CLAIM_TYPE"].ToString().Trim() + "'";
                        if (dv.Count > 0)
                        {
                            lblClaimType.Text = dv[0]["NAME"].ToString().Trim();
                        }
                    }
                }

                //Claim Category Label
                Label lblCategory = (Label)e.Row.Cells[1].FindControl("lblCategory");
                if (lblCategory != null)
                {
                    if (drv["CATEGORY"].ToString().EqualsIgnoreCase("ALL"))
                    {
                        lblCategory.Text = "All";
                    }
                    else
                    {
                        DataView dv = new DataView((DataTable)ViewState[VsCategory]);
                        dv.RowFilter = "ID='" + drv["CATEGORY"].ToString().Trim() + "'";
                        if (dv.Count > 0)
                        {
                            lblCategory.Text = dv[0]["NAME"].ToString().Trim();
                        }
                    }
                }

                //Claim Limit Label
                Label lblClaimLimit = (Label)e.Row.Cells[1].FindControl("lblClaimLimit");
                if (lblClaimLimit != null)
                {
                    DataView dv = new DataView((DataTable)ViewState[VsClaimLimit]);
                    // The limit ID is matched unquoted, as a number, unlike the quoted claim type
                    // and category lookups.
                    dv.RowFilter = "ID=" + drv["CLAIM_LIMIT_ID"].ToString().Trim();
                    if (dv.Count > 0)
                    {
                        string limitLabel = string.Format("{0:0.00}", dv[0]["LIMIT_FROM"].ToDouble().ToString("#,##0.00")) + " - " +
                                            string.Format("{0:0.00}", dv[0]["LIMIT_TO"].ToDouble().ToString("#,##0.00"));
                        lblClaimLimit.Text = limitLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Moves an approver code to a new employee. It first optionally moves pending claims and
        /// medical claims, then updates the approver record, then applies the global change. Any
        /// failure shows DbConn.ErrMsg and stops before the later steps and the audit entry.
        /// </summary>
        protected void btnUpdateApprover_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank entry, so anything below 1 counts as no selection.
            if (ddlApproverFrom.SelectedIndex < 1)
            {
                ScriptMgrMsgPrompt("Please select Approver.", true, "");
                return;
            }

            if (ddlNewApprover.SelectedIndex < 1)
            {
                ScriptMgrMsgPrompt("Please New Approver.", true, "");
                return;
            }

            OpenDB();
            ClmAppApproverAdapter adpApprover = new ClmAppApproverAdapter();
            var objApprover = new ClmAppApproverItem
            {
                Emp_No = ddlNewApprover.SelectedValue.Trim(),
                Approver_Code = ddlApproverFrom.SelectedValue.Trim(),
                Email_Alert = true
            };

            if (chkUpdatePendingClaim.Checked)
            {
                // The pending claim and medical updates take (old approver code, new employee
                // number), while GlobalUpdateApprover below takes the new employee first. Keep
                // each call's argument order.
                if (!adpApprover.GlobalUpdatePendingClaim(ref DbConn, ddlApproverFrom.SelectedValue.Trim(), objApprover.Emp_No))
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                //Medical claim update approver
                if (!adpApprover.GlobalUpdateMedical(ref DbConn, ddlApproverFrom.SelectedValue.Trim(), objApprover.Emp_No))
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // The first boolean passed here is true, unlike the Insert and Delete calls in this
            // class, which pass false.
            if (!adpApprover.UpdateApprover(ref DbConn, true, objApprover))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (!adpApprover.GlobalUpdateApprover(ref DbConn, ddlNewApprover.SelectedValue.Trim(), ddlApproverFrom.SelectedValue.Trim()))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Example audit text: "UPDATE APPROVER - APP CODE: A01 TO E200  Update Pending Claims"
            // when the pending claims box is checked.
            StringBuilder sbBuilder = new StringBuilder();
            sbBuilder.Append("UPDATE APPROVER - APP CODE: " + ddlApproverFrom.SelectedValue.Trim() + " TO " + objApprover.Emp_No);

            if (chkUpdatePendingClaim.Checked)
            {
                sbBuilder.Append("  Update Pending Claims");
            }

            if (!AuditRecord(sbBuilder.ToString())) return;
            ScriptMgrMsgPrompt("Approver Updated Successfully.", false, Request.RawUrl);
            CloseDB();
        }

        /// <summary>
        /// Adds the chosen setup employee as an approver whose approver code equals their employee
        /// number. The list only offers employees who are not approvers yet, because of
        /// FilterApproverList.
        /// </summary>
        protected void btnAddApprover_Click(object sender, EventArgs e)
        {
            if (ddlAddApprover.SelectedIndex < 1)
            {
                ScriptMgrMsgPrompt("Please Select Approver.", true, "");
                return;
            }

            OpenDB();
            ClmAppApproverAdapter adpApprover = new ClmAppApproverAdapter();
            var objApprover = new ClmAppApproverItem
            {
                Approver_Code = ddlAddApprover.SelectedValue.Trim(),
                Emp_No = ddlAddApprover.SelectedValue.Trim(),
                Email_Alert = true
            };

            if (!adpApprover.Insert(ref DbConn, false, objApprover))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                CloseDB();
                return;
            }

            if (!AuditRecord(string.Concat("ADD APPROVER - APP CODE: " + objApprover.Approver_Code + " EMP_NO:" + objApprover.Emp_No))) return;
            ScriptMgrMsgPrompt("Record Inserted Successfully.", false, Request.RawUrl);
            CloseDB();
        }

        /// <summary>
        /// Deletes an approver code after the browser confirm. IsApproverUsing blocks deletion
        /// while any current approval flow refers to the code.
        /// </summary>
        protected void btnDeleteApprover_Click(object sender, EventArgs e)
        {
            if (ddlDeleteApprover.SelectedIndex < 1)
            {
                ScriptMgrMsgPrompt("Please Select Approver.", true, "");
                CloseDB();
                return;
            }

            OpenDB();
            ClmAppApproverAdapter adpApprover = new ClmAppApproverAdapter();

            // Check the approver is using in existing approval flow
            if (adpApprover.IsApproverUsing(ref DbConn, ddlDeleteApprover.SelectedValue.Trim()))
            {
                ScriptMgrMsgPrompt("This approver cannot be deleted because exist in current approval flow.", true, "");
                CloseDB();
                return;
            }

            var objApprover = new ClmAppApproverItem
            {
                Approver_Code = ddlDeleteApprover.SelectedValue.Trim()
            };

            if (!adpApprover.Delete(ref DbConn, false, objApprover))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                CloseDB();
                return;
            }

            if (!AuditRecord(string.Concat("Delete APPROVER - APP CODE: " + objApprover.Approver_Code + " EMP_NO:" + objApprover.Approver_Code))) return;
            ScriptMgrMsgPrompt("Record Deleted Successfully.", false, Request.RawUrl);
            CloseDB();

        }

        /// <summary>
        /// Both employees must be chosen. ProcessApprovalFlow opens and closes the connection
        /// itself and shows its own result prompt.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlEmployeeFrom.SelectedValue.Trim()))
            {
                ScriptMgrMsgPrompt("Please select copy employee from.", true, "");
                CloseDB();
                return;
            }

            if (string.IsNullOrEmpty(ddlEmployeeTo.SelectedValue.Trim()))
            {
                ScriptMgrMsgPrompt("Please select copy employee To.", true, "");
                CloseDB();
                return;
            }

            ProcessApprovalFlow(ddlEmployeeFrom.SelectedValue.Trim(), ddlEmployeeTo.SelectedValue.Trim());
        }

        /// <summary>
        /// Copy button inside a gvCopyAppFlow row. The button's parent is the cell and the cell's
        /// parent is the GridViewRow, which gives the row index. That row's data key is the
        /// employee who receives the flows, and the row's ddlEmployeeFlow picks the employee copied
        /// from.
        /// </summary>
        protected void btnCopyAppFlow_Click(object sender, EventArgs e)
        {
            int iRowIndex = ((GridViewRow)((Button)sender).Parent.Parent).RowIndex;
            foreach (GridViewRow row in gvCopyAppFlow.Rows)
            {
                if (row.RowIndex == iRowIndex)
                {
                    string sEmpNoFrom = gvCopyAppFlow.DataKeys[iRowIndex].Values[0].ToString().Trim();

                    DropDownList ddlEmployeeFlow = (DropDownList)row.Cells[2].FindControl("ddlEmployeeFlow");
                    if (ddlEmployeeFlow == null) break;

                    if (string.IsNullOrEmpty(ddlEmployeeFlow.SelectedValue.Trim()))
                    {
                        ScriptMgrMsgPrompt("Please select copy employee from.", true, "");
                        CloseDB();
                        return;
                    }

                    // The arguments are (chosen employee, row employee), so the row's employee is
                    // the copy target even though the local variable is named sEmpNoFrom.
                    if (!ProcessApprovalFlow(ddlEmployeeFlow.SelectedValue.Trim(), sEmpNoFrom))
                    {
                        CloseDB();
                        return;
                    }
                    break;
                }
            }
        }

        protected void btnAddNewAppPath_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtAppPathName.Text))
            {
                ScriptMgrMsgPrompt("Please input Approval Path Name.", true, "");
                return;
            }

            OpenDB();
            ClmAppFlowAdapter adpAppFlow = new ClmAppFlowAdapter();
            if (adpAppFlow.IsAppPathExists(ref DbConn, txtAppPathName.Text))
            {
                ScriptMgrMsgPrompt("Duplicate Approval Path Name is found. Please try again.", true, "");
                CloseDB();
                return;
            }

            string strErrorLevel = string.Empty;
            // The inherited overload checks the page's ddlLevel dropdowns and returns its message
            // through strErrorLevel. The prompt is shown here.
            if (!ValidateApproverDropDown("ddlLevel", Page, ref strErrorLevel))
            {
                ScriptMgrMsgPrompt(strErrorLevel, true, "");
                CloseDB();
                return;
            }

            ClmAppFlowPathItem objClmAppPath = new ClmAppFlowPathItem
            {
                App_Path_Code = txtAppPathName.Text.Trim().ToUpper(),
                Level1 = ddlLevel1.SelectedValue.Trim(),
                Level2 = ddlLevel2.SelectedValue.Trim(),
                Level3 = ddlLevel3.SelectedValue.Trim(),
                Level4 = ddlLevel4.SelectedValue.Trim(),
                Level5 = ddlLevel5.SelectedValue.Trim(),
                Level6 = ddlLevel6.SelectedValue.Trim(),
                Level7 = ddlLevel7.SelectedValue.Trim(),
                Level8 = ddlLevel8.SelectedValue.Trim(),
                Level9 = ddlLevel9.SelectedValue.Trim(),
                Level10 = ddlLevel10.SelectedValue.Trim(),
                StandIn_Level1 = ddlStandInLevel1.SelectedValue.Trim(),
                StandIn_Level2 = ddlStandInLevel2.SelectedValue.Trim(),
                StandIn_Level3 = ddlStandInLevel3.SelectedValue.Trim(),
                StandIn_Level4 = ddlStandInLevel4.SelectedValue.Trim(),
                StandIn_Level5 = ddlStandInLevel5.SelectedValue.Trim(),
                StandIn_Level6 = ddlStandInLevel6.SelectedValue.Trim(),
                StandIn_Level7 = ddlStandInLevel7.SelectedValue.Trim(),
                StandIn_Level8 = ddlStandInLevel8.SelectedValue.Trim(),
                StandIn_Level9 = ddlStandInLevel9.SelectedValue.Trim(),
                StandIn_Level10 = ddlStandInLevel10.SelectedValue.Trim()
            };

            if (!adpAppFlow.Insert(ref DbConn, false, objClmAppPath))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                CloseDB();
                return;
            }

            StringBuilder strAuditText = new StringBuilder();
            if (!string.IsNullOrEmpty(objClmAppPath.Level1)) strAuditText.Append(" [Level 1 - " + objClmAppPath.Level1 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level2)) strAuditText.Append(" [Level 2 - " + objClmAppPath.Level2 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level3)) strAuditText.Append(" [Level 3 - " + objClmAppPath.Level3 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level4)) strAuditText.Append(" [Level 4 - " + objClmAppPath.Level4 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level5)) strAuditText.Append(" [Level 5 - " + objClmAppPath.Level5 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level6)) strAuditText.Append(" [Level 6 - " + objClmAppPath.Level6 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level7)) strAuditText.Append(" [Level 7 - " + objClmAppPath.Level7 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level8)) strAuditText.Append(" [Level 8 - " + objClmAppPath.Level8 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level9)) strAuditText.Append(" [Level 9 - " + objClmAppPath.Level9 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.Level10)) strAuditText.Append(" [Level 10 - " + objClmAppPath.Level10 + "]");

            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level1)) strAuditText.Append(" [Stand In Level 1 - " + objClmAppPath.StandIn_Level1 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level2)) strAuditText.Append(" [Stand In Level 2 - " + objClmAppPath.StandIn_Level2 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level3)) strAuditText.Append(" [Stand In Level 3 - " + objClmAppPath.StandIn_Level3 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level4)) strAuditText.Append(" [Stand In Level 4 - " + objClmAppPath.StandIn_Level4 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level5)) strAuditText.Append(" [Stand In Level 5 - " + objClmAppPath.StandIn_Level5 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level6)) strAuditText.Append(" [Stand In Level 6 - " + objClmAppPath.StandIn_Level6 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level7)) strAuditText.Append(" [Stand In Level 7 - " + objClmAppPath.StandIn_Level7 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level8)) strAuditText.Append(" [Stand In Level 8 - " + objClmAppPath.StandIn_Level8 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level9)) strAuditText.Append(" [Stand In Level 9 - " + objClmAppPath.StandIn_Level9 + "]");
            if (!string.IsNullOrEmpty(objClmAppPath.StandIn_Level10)) strAuditText.Append(" [Stand In Level 10 - " + objClmAppPath.StandIn_Level10 + "]");

            if (!AuditRecord(string.Concat("ADD APPROVAL PATH - " + objClmAppPath.App_Path_Code + "   ", strAuditText))) return;
            ScriptMgrMsgPrompt("Record Inserted Successfully.", false, Request.RawUrl);
            CloseDB();
        }

        /// <summary>
        /// Adds a claim limit range. Both bounds must be entered and To may not be less than From,
        /// so From 1000 with To 500 is refused while 1000 with 1000 is accepted.
        /// </summary>
        protected void btnAddLimit_Click(object sender, EventArgs e)
        {
            // The numeric edits are cast to WebTextEdit to read Value. An empty value's text fails
            // the check before any conversion.
            if (string.IsNullOrEmpty(((object)((WebTextEdit)wneClaimLimitFrom).Value).ToString()))
            {
                MsgBox.MsgPrompt(Page, "Please input claim's limit From.");
                CloseDB();
                return;
            }
            if (string.IsNullOrEmpty(((object)((WebTextEdit)wneClaimLimitTo).Value).ToString()))
            {
                MsgBox.MsgPrompt(Page, "Please input claim's limit To.");
                CloseDB();
                return;
            }
            if (((object)((WebTextEdit)wneClaimLimitTo).Value).ToDouble() < ((object)((WebTextEdit)wneClaimLimitFrom).Value).ToDouble())
            {
                MsgBox.MsgPrompt(Page, "Claim's limit To must be greater than Claim's limit From.");
                CloseDB();
                return;
            }
            OpenDB();
            ClmAppLimitAdapter objClaimLimit = new ClmAppLimitAdapter();
            ClmAppLimitItem objClaimLimitItem = new ClmAppLimitItem
            {
                Limit_From = ((object)((WebTextEdit)wneClaimLimitFrom).Value).ToDouble(),
                Limit_To = ((object)((WebTextEdit)wneClaimLimitTo).Value).ToDouble()
            };
            // Insert returns a number, and anything below 1 counts as failure. On success the
            // connection is closed before the prompt.
            if (objClaimLimit.Insert(ref DbConn, false, objClaimLimitItem) < 1)
            {
                ScriptMgrMsgPrompt("Something went wrong at the moment. Please try again.", true, "");
                CloseDB();
                return;
            }
            CloseDB();
            ScriptMgrMsgPrompt("Record Inserted Successfully.", false, Request.RawUrl);
        }

        /// <summary>
        /// Adds a blank staged row for the current claim type and category. Its limit and path are
        /// filled later by editing the row. Nothing is added if the staged table has not been
        /// created by BindApprovalFlow.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ViewState[VsUpdateAf] != null)
            {
                // The temporary ID falls between 100000 and 999998 because Next excludes the upper
                // bound. Update and delete find staged rows by this ID, so it must differ from
                // every other staged ID.
                int iSeed = new Random((int)DateTime.Now.Ticks).Next(100000, 999999); // Temp ID
                DataTable dtUpdateAF = (DataTable)ViewState[VsUpdateAf];
                DataRow dr = dtUpdateAF.NewRow();

                dr["ID"] = iSeed;
                dr["CLAIM_TYPE"] = ddlAFClaimType.SelectedValue.Trim();
                dr["CATEGORY"] = ddlAFCategory.SelectedValue.Trim();

                dtUpdateAF.Rows.Add(dr);
                ViewState[VsUpdateAf] = dtUpdateAF;

                DataView dtv = new DataView(dtUpdateAF);
                dtv.RowFilter = "CLAIM_TYPE='" + ddlAFClaimType.SelectedValue.Trim() + "' " +
                                "AND CATEGORY='" + ddlAFCategory.SelectedValue.Trim() + "'";

                gvApprovalFlow.DataSource = dtv.ToTable();
                gvApprovalFlow.DataBind();
            }
        }

        /// <summary>
        /// Commits the staged flow for the selected claim type and category. It expands "ALL" into
        /// every cached ID and deletes the existing flows for those combinations. It then rewrites
        /// the overview rows, inserts master flows per employee, claim type and category, and
        /// inserts child flows that carry the limits and path.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            // A row still in edit mode holds values that are not yet in the staged table, so
            // processing is refused until it is saved or cancelled.
            if (gvApprovalFlow.EditIndex > -1)
            {
                ScriptMgrMsgPrompt("Please save or cancel editing for Approval Flow", true, "");
                return;
            }

            DataTable dtValidateAF = (DataTable)ViewState[VsUpdateAf];
            if (dtValidateAF != null && !ValidateApproval(dtValidateAF, ddlAFClaimType.SelectedValue.Trim(), ddlAFCategory.SelectedValue.Trim()))
            {
                // ValidateApproval leaves its message in eClaimContext.Current["ErrorMsg"], which
                // is shown here.
                MsgBox.MsgPrompt(Page, eClaimContext.Current["ErrorMsg"].ToString());
                return;
            }

            OpenDB();
            ClmAppFlowMasterAdapter objAppFlow = new ClmAppFlowMasterAdapter();
            DataTable dtCategory = (DataTable)ViewState[VsCategory];
            DataTable dtClaimType = (DataTable)ViewState[VsClaimType];

            List<string> strCatList = new List<string>();
            List<string> strClaimTypeList = new List<string>();

            // Example: category "ALL" with cached IDs A and B gives [A, B], and a claim type of T1
            // gives [T1]. The joined strings passed to DeleteApprovalFlow are then "T1" and "A,B".
            if (ddlAFCategory.SelectedValue.EqualsIgnoreCase("ALL"))
            {
                if (dtCategory != null && dtCategory.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtCategory.Rows)
                    {
                        strCatList.Add(dr["ID"].ToString().Trim());
                    }
                }
            }
            else
            {
                strCatList.Add(ddlAFCategory.SelectedValue.Trim());
            }

            if (ddlAFClaimType.SelectedValue.EqualsIgnoreCase("ALL"))
            {
                if (dtClaimType != null && dtClaimType.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtClaimType.Rows)
                    {
                        strClaimTypeList.Add(dr["ID"].ToString().Trim());
                    }
                }
            }
            else
            {
                strClaimTypeList.Add(ddlAFClaimType.SelectedValue.Trim());
            }

            string strClaimTypes = string.Join(",", strClaimTypeList.ToArray());
            string strCats = string.Join(",", strCatList.ToArray());

            if (!objAppFlow.DeleteApprovalFlow(ref DbConn, false, strClaimTypes, strCats))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            
            ClmAppCriteriaItem objAppCriteriaItem = new ClmAppCriteriaItem();
            // Builds the employee search criteria from the approval category code and the category
            // list. The employees found are loaded into DbConn's data set as "dtCategory".
            GetItemCriteria(EClaimSession.NewApprovalCategory, ref objAppCriteriaItem, strCatList);

            if (!objAppFlow.GetEmployeeBasedOnCategory(ref DbConn, "dtCategory", LoginSession.LogDateTime.ToDateTime(), objAppCriteriaItem))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dtCategories = DbConn.dbDataSet.Tables["dtCategory"];
            // If no employee matches, everything below is skipped but the deletion above stands
            // and the final prompt still appears.
            if (dtCategories != null && dtCategories.Rows.Count > 0)
            {
                string strClaimType = ddlAFClaimType.SelectedValue.Trim();
                string strCategory = ddlAFCategory.SelectedValue.Trim();

                DataView dvUpdateAF = new DataView((DataTable)ViewState[VsUpdateAf]);
                // Only staged rows that literally match the selection, including "ALL", are
                // processed.
                dvUpdateAF.RowFilter = "CLAIM_TYPE ='" + strClaimType + "' AND CATEGORY='" + strCategory + "'";
                DataTable dtUpdateAF = dvUpdateAF.ToTable();

                if (dtUpdateAF.Rows.Count > 0)
                {
                    //delete the approval flow overview
                    ClmAppPathOverviewAdapter adpAppPathOverview = new ClmAppPathOverviewAdapter();
                    ClmAppPathOverviewItem objOverviewItem = new ClmAppPathOverviewItem
                                                                 {
                                                                     Category = ddlAFCategory.SelectedValue.Trim(),
                                                                     ClaimType = ddlAFClaimType.SelectedValue.Trim()
                                                                 };
                    // The overview rows are deleted by the selected values and then reinserted
                    // from the staged rows, which hold each row's path, limit ID, bounds and QUERY
                    // column.
                    if (!adpAppPathOverview.Delete(ref DbConn, false, objOverviewItem))
                    {
                        ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                        CloseDB();
                        return;
                    }

                    //insert approval flow overview
                    foreach (DataRow dr in dtUpdateAF.Rows)
                    {
                        objOverviewItem = new ClmAppPathOverviewItem
                        {
                            ClaimType = dr["CLAIM_TYPE"].ToString().Trim(),
                            Category = dr["CATEGORY"].ToString().Trim(),
                            AppPathCode = dr["APP_PATH_CODE"].ToString().Trim(),
                            Claim_Limit_Id = dr["CLAIM_LIMIT_ID"].ToString().ToInt32(),
                            Limit_From = dr["LIMIT_FROM"].ToDouble(),
                            Limit_To = dr["LIMIT_TO"].ToDouble(),
                            Query = dr["QUERY"].ToString().Trim()
                        };

                        if (adpAppPathOverview.Insert(ref DbConn, false, objOverviewItem) < 1)
                        {
                            ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                            CloseDB();
                            return;
                        }
                    }

                    //delete approval flow and only insert the records that need to process
                    DataTable dtUser = PopulateMasterFlowTable();
                    foreach (DataRow drEmp in dtUpdateAF.Rows)
                    {
                        List<string> strEmpList = new List<string>();
                        string strCategoryApp = drEmp["CATEGORY"].ToString().Trim();

                        // For a specific category, employees are picked by the category field.
                        // "NONE" gives an empty filter and so takes every employee found. When
                        // IsAllSelected is true, every row of dtCategories is used.
                        if (!IsAllSelected(strCategoryApp))
                        {
                            DataView dvEmpCat = new DataView(dtCategories);
                            // Example: category D1 gives the filter "<category field> = 'D1'",
                            // where the field name comes from GetFilterCriteria.
                            string strFilter = strCategoryApp == "NONE" ? "" : GetFilterCriteria(EClaimSession.NewApprovalCategory) + " = '" + strCategoryApp + "'";

                            dvEmpCat.RowFilter = strFilter;
                            if (dvEmpCat.Count > 0)
                            {
                                for (int iLoop = 0; iLoop < dvEmpCat.Count; iLoop++)
                                {
                                    strEmpList.Add(dvEmpCat[iLoop]["EMP_NO"].ToString().Trim());
                                }
                            }
                        }
                        else
                        {
                            for (int iLoop = 0; iLoop < dtCategories.Rows.Count; iLoop++)
                            {
                                strEmpList.Add(dtCategories.Rows[iLoop]["EMP_NO"].ToString().Trim());
                            }
                        }

                        string strCategoryField = GetCategoryField(EClaimSession.NewApprovalCategory);

                        //Add Approval Flow
                        foreach (string strEmpNo in strEmpList)
                        {
                            foreach (string sClaimType in strClaimTypeList)
                            {
                                foreach (string strCat in strCatList)
                                {
                                    bool blnInsert = true;
                                    DataView dv = new DataView(dtUser);
                                    string strMasterFilter = "EMP_NO = '" + strEmpNo + @"' 
                                                         AND CLAIM_TYPE = '" + sClaimType + @"' 
                                                         AND APP_CATEGORY_CODE = '" + strCat + "'";

                                    // When the route setting is true, an employee only receives
                                    // master flows for the category that GetEmployeeCategory
                                    // reports as their own.
                                    if ((bool)ViewState[VsRouteSetting] && !GetEmployeeCategory(dtCategories, strCategoryField, strEmpNo).EqualsIgnoreCase(strCat))
                                    {
                                        blnInsert = false;
                                    }

                                    dv.RowFilter = strMasterFilter;
                                    
                                    if (blnInsert && dv.Count < 1)
                                    {
                                        ClmAppFlowMasterItem objAppFlowItem = new ClmAppFlowMasterItem
                                                                                  {
                                                                                      Emp_No = strEmpNo,
                                                                                      Claim_Type = sClaimType,
                                                                                      App_Category_Code = strCat
                                                                                  };
                                        // A fresh adapter is used for each insert, replacing the
                                        // one used for the delete.
                                        objAppFlow = new ClmAppFlowMasterAdapter();
                                        if (!objAppFlow.Insert(ref DbConn, false, objAppFlowItem))
                                        {
                                            MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }

                                        DataRow dr = dtUser.NewRow();
                                        dr["EMP_NO"] = strEmpNo;
                                        dr["CLAIM_TYPE"] = sClaimType;
                                        dr["APP_CATEGORY_CODE"] = strCat;

                                        dtUser.Rows.Add(dr);
                                    }
                                }
                            }
                        }
                    }

                    #region Add Child Flow

                    // Clone copies only the schema. Each staged row becomes one row per concrete
                    // claim type and category. For example, ALL/ALL with types [T1, T2] and
                    // categories [A, B] gives T1/A, T1/B, T2/A and T2/B; T1/ALL gives T1/A and
                    // T1/B; T1/A is copied once.
                    DataTable dtUpdate = dtUpdateAF.Clone();
                    foreach (DataRow drU in dtUpdateAF.Rows)
                    {
                        // First expand the Claim type code
                        if (drU["CLAIM_TYPE"].ToString().EqualsIgnoreCase("ALL"))
                        {
                            foreach (string strC in strClaimTypeList)
                            {
                                DataRow drC = dtUpdate.NewRow();
                                drC.ItemArray = drU.ItemArray;
                                drC["CLAIM_TYPE"] = strC;

                                if (drU["CATEGORY"].ToString().EqualsIgnoreCase("ALL"))
                                {
                                    foreach (string strCatItem in strCatList)
                                    {
                                        drC = dtUpdate.NewRow();
                                        drC.ItemArray = drU.ItemArray;
                                        drC["CLAIM_TYPE"] = strC;
                                        drC["CATEGORY"] = strCatItem;
                                        dtUpdate.Rows.Add(drC);
                                    }
                                }
                                else
                                {
                                    drC["CATEGORY"] = drU["CATEGORY"];
                                    dtUpdate.Rows.Add(drC);
                                }
                            }
                        }
                        else
                        {
                            DataRow drC = dtUpdate.NewRow();
                            drC.ItemArray = drU.ItemArray;

                            // Next spread the Category
                            if (drU["CATEGORY"].ToString().EqualsIgnoreCase("ALL"))
                            {
                                foreach (string strCatItem in strCatList)
                                {
                                    drC = dtUpdate.NewRow();
                                    drC.ItemArray = drU.ItemArray;
                                    drC["CLAIM_TYPE"] = drU["CLAIM_TYPE"];
                                    drC["CATEGORY"] = strCatItem;
                                    dtUpdate.Rows.Add(drC);
                                }
                            }
                            else
                            {
                                drC["CATEGORY"] = drU["CATEGORY"];
                                dtUpdate.Rows.Add(drC);
                            }
                        }
                    }

                    //Filter the Claim Type and Category
                    List<MethodTableItem> filterItems = new List<MethodTableItem>();
                    // The distinct claim type and category pairs are collected here, and their
                    // count decides whether child flows are written.
                    foreach (DataRow dr in dtUpdate.DefaultView.ToTable(true, new[] { "CLAIM_TYPE", "CATEGORY" }).Rows)
                    {
                        filterItems.Add(new MethodTableItem(dr["CLAIM_TYPE"].ToString().Trim(), dr["CATEGORY"].ToString().Trim()));
                    }

                    if (filterItems.Count > 0)
                    {
                        objAppFlow = new ClmAppFlowMasterAdapter();
                        ClmAppFlowMasterAdapter.Parameter objParam = new ClmAppFlowMasterAdapter.Parameter();
                        // Loads master flow rows with a fresh Parameter into "dtMasterFlow". If
                        // the load fails, the error is shown and processing stops.
                        if (objAppFlow.Open(ref DbConn, "dtMasterFlow", objParam))
                        {
                            DataTable dtFlow = DbConn.dbDataSet.Tables["dtMasterFlow"];
                            if (dtFlow != null && dtFlow.Rows.Count > 0)
                            {
                                for (int iLoop = 0; iLoop < dtFlow.Rows.Count; iLoop++)
                                {
                                    string strFlowClaimType = dtFlow.Rows[iLoop]["CLAIM_TYPE"].ToString().Trim();
                                    string strFlowCat = dtFlow.Rows[iLoop]["APP_CATEGORY_CODE"].ToString().Trim();

                                    DataView dvCategory = new DataView(dtUpdate);
                                    // Each master row gets one child per expanded staged row with
                                    // the same claim type and category. The child carries the
                                    // master's ID, the limit bounds and the path code.
                                    dvCategory.RowFilter = "CLAIM_TYPE = '" + strFlowClaimType + "' AND CATEGORY = '" + strFlowCat + "'";
                                    if (dvCategory.Count > 0)
                                    {
                                        for (int iFlow = 0; iFlow < dvCategory.Count; iFlow++)
                                        {
                                            ClmAppFlowChildItem objChildItem = new ClmAppFlowChildItem
                                                                                   {
                                                                                       MasterId =
                                                                                           dtFlow.Rows[iLoop]["ID"]
                                                                                           .ToInt32(),
                                                                                       Limit_From =
                                                                                           dvCategory[iFlow]["LIMIT_FROM"
                                                                                               ].ToDouble(),
                                                                                       Limit_To =
                                                                                           dvCategory[iFlow]["LIMIT_TO"]
                                                                                           .ToDouble(),
                                                                                       App_Path_Code =
                                                                                           dvCategory[iFlow][
                                                                                               "APP_PATH_CODE"].ToString().
                                                                                           Trim()
                                                                                   };

                                            ClmAppFlowChildAdapter objAdapter = new ClmAppFlowChildAdapter();
                                            if (!objAdapter.Insert(ref DbConn, false, objChildItem))
                                            {
                                                MsgBox.MsgPrompt(Page, "Inserting of Child approval flow failed.");
                                                CloseDB();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                    }

                    #endregion

                    //Log rules
                    string strText = "Claim Type = " + ddlAFClaimType.SelectedItem.Text.Trim() + " & CATEGORY = " + strCategory;
                    AuditRecord("Maintain Approval Flow - Update Approval Flow " + strText);
                }
            }

            // Reached on success and also when no employees or no matching staged rows were found.
            CloseDB();
            ScriptMgrMsgPrompt("Approval flow processed.", true, Request.RawUrl);
        }

        /// <summary>
        /// Rebinds from the staged table filtered by the new claim type. The staged table is not
        /// reloaded once it exists.
        /// </summary>
        protected void ddlAFClaimType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindApprovalFlow();
            CloseDB();
        }

        /// <summary>
        /// Same as the claim type change, filtered by the new category.
        /// </summary>
        protected void ddlAFCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindApprovalFlow();
            CloseDB();
        }

        /// <summary>
        /// Handles an asynchronous upload. It clears the previous path from the session and stamps
        /// a new token. Only .xls or .xlsx files, compared case-insensitively, are saved, under
        /// ../../Doc relative to the page, as APPFLOW_ plus the token plus the extension. The saved
        /// path is put in the session for GetFileName.
        /// </summary>
        public void UploadCompleted(object sender, AsyncFileUploadEventArgs e)
        {
            WebHelper.ClearSession(new[] { SessionFileUploadedToken });
            if (AsyncFileUp.HasFile)
            {
                if (ViewState[VsFileToken] != null)
                {
                    // The token is a 12-digit yyMMddhhmmss timestamp with a 12-hour clock. It is
                    // set before the extension check, so a rejected file still replaces it.
                    ViewState[VsFileToken] = DateTime.Now.ToString("yyMMddhhmmss");
                }
                else
                {
                    ViewState.Add(VsFileToken, DateTime.Now.ToString("yyMMddhhmmss"));
                }

                string sFileExtension = Path.GetExtension(AsyncFileUp.PostedFile.FileName);

                if (!sFileExtension.EqualsIgnoreCase(".xls") && !sFileExtension.EqualsIgnoreCase(".xlsx"))
                {
                    MsgBox.MsgPrompt(Page, "Incorrect file format. Please note that ONLY excel file can be accepted.");
                    return;
                }
                // The folder is created on first use so that SaveAs does not fail on a missing
                // directory.
                if (!Directory.Exists(HttpContext.Current.Server.MapPath("../../Doc")))
                {
                    Directory.CreateDirectory(HttpContext.Current.Server.MapPath("../../Doc"));
                }

                string sPath = HttpContext.Current.Server.MapPath("../../Doc") + "\\APPFLOW_" + ViewState[VsFileToken] + sFileExtension;
                AsyncFileUp.SaveAs(sPath);

                if (Session[SessionFileUploadedToken] == null)
                    Session.Add(SessionFileUploadedToken, sPath);
                else 
                    Session[SessionFileUploadedToken] = sPath;
            }
            else
            {
                MsgBox.MsgPrompt(Page, "No file Found.");
            }
        }

        #endregion

        #region Web method calls

        /// <summary>
        /// Called from client script with the session available. It copies the session's DbToken
        /// into HttpRuntime.Cache under the same key, then runs the command created by name on the
        /// given data. It returns the result paired with targetMethod so the caller knows where to
        /// send it. Exceptions are rethrown unchanged.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static object[] ExecuteCommand(string commandName, string targetMethod, object data)
        {
            try
            {
                HttpRuntime.Cache.Insert("DbToken", HttpContext.Current.Session["DbToken"]);
                return new object[] { LongRunningCommand.Create(commandName).Execute(data), targetMethod };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the path saved by UploadCompleted, or an empty string when nothing has been
        /// uploaded in this session.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetFileName()
        {
            if (HttpContext.Current.Session[SessionFileUploadedToken] != null)
            {
                return HttpContext.Current.Session[SessionFileUploadedToken].ToString();
            }
            return string.Empty;
        }

        #endregion

        #region Bind datagrid function

        /// <summary>
        /// The pager's page numbers start at 1 and GridView's start at 0, so page 3 becomes index 2
        /// and anything below 1 becomes 0.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvCopyAppFlow.PageSize = e.CurrentPageSize;
            gvCopyAppFlow.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            custPager.PageSize = e.CurrentPageSize;
            OpenDB();
            BindGvCopyAppFlow();
            CloseDB();
        }

        /// <summary>
        /// Both path grids get the same page size and index so their rows stay aligned. No
        /// connection is opened because BindGvAppPath reads only the cached path list.
        /// </summary>
        protected void custPagerAppPath_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvAppPath.PageSize = e.CurrentPageSize;
            gvAppPath.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            gvStandIn.PageSize = e.CurrentPageSize;
            gvStandIn.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            custPagerAppPath.PageSize = e.CurrentPageSize;
            BindGvAppPath();
        }

        #endregion

        #region Bindings

        /// <summary>
        /// Lists employees without an approval flow, as of the login date, for the copy grid. This
        /// happens only when some approval flow already exists. The fieldset is shown only when
        /// there are such employees; when no flows exist at all, the grid is cleared and its
        /// visibility is left as it was.
        /// </summary>
        public void BindGvCopyAppFlow()
        {
            ClmAppFlowMasterAdapter objAppFlow = new ClmAppFlowMasterAdapter();

            if (objAppFlow.IsAppFlowsExists(ref DbConn))
            {
                if (!objAppFlow.GetEmpWithoutFlow(ref DbConn, LoginSession.LoginDate.ToDateTime(), "dtMasterFlow"))
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                
                DataTable dt = DbConn.dbDataSet.Tables["dtMasterFlow"];

                if (dt != null && dt.Rows.Count > 0)
                {
                    fsNoApproval.Visible = true;

                    custPager.SetPager(dt, null, gvCopyAppFlow);
                    gvCopyAppFlow.DataSource = dt;
                    gvCopyAppFlow.DataBind();
                }
                else
                {
                    gvCopyAppFlow.DataSource = null;
                    gvCopyAppFlow.DataBind();
                    fsNoApproval.Visible = false;
                }
            }
            else
            {
                gvCopyAppFlow.DataSource = null;
                gvCopyAppFlow.DataBind();
            }
        }

        public void BindGvAppPath()
        {
            DataTable dt = (DataTable)ViewState[VsAppPathList];
            custPagerAppPath.SetPager(dt, null, gvAppPath);
           

            gvStandIn.PageSize = gvAppPath.PageSize;
            gvStandIn.PageIndex = gvAppPath.PageIndex;

            gvAppPath.DataSource = dt;
            gvAppPath.DataBind();

            gvStandIn.DataSource = dt;
            gvStandIn.DataBind();
        }

        /// <summary>
        /// Queries the limits fresh through GetClaimLimit instead of using the VsClaimLimit cache.
        /// </summary>
        public void BindClaimLimitData()
        {
            gvClaimLimit.DataSource = GetClaimLimit();
            gvClaimLimit.DataBind();
        }

        /// <summary>
        /// Uses the staged table if it exists; otherwise it loads the flow for the current
        /// selection and stores it as the staged table. The grid shows rows that match the
        /// selection exactly. Add Row and Process are shown only when at least one row is
        /// displayed.
        /// </summary>
        public void BindApprovalFlow()
        {
            DataTable dtAppFlow = ViewState[VsUpdateAf] != null
                                      ? (DataTable)ViewState[VsUpdateAf]
                                      : GetOverviewApprovalFlow(ddlAFClaimType.SelectedValue.Trim(), ddlAFCategory.SelectedValue.Trim(), true);

            DataView dvAF = new DataView(dtAppFlow);
            dvAF.RowFilter = "CLAIM_TYPE='" + ddlAFClaimType.SelectedValue.Trim() + "' " +
                             "AND CATEGORY='" + ddlAFCategory.SelectedValue.Trim() + "'";

            gvApprovalFlow.DataSource = dvAF.Count > 0 ? dvAF.ToTable() : null;
            gvApprovalFlow.DataBind();

            if (ViewState[VsUpdateAf] == null)
            {
                ViewState.Add(VsUpdateAf, dtAppFlow);
            }

            btnAddRow.Visible = gvApprovalFlow.Rows.Count > 0;
            btnProcess.Visible = gvApprovalFlow.Rows.Count > 0;
        }

        /// <summary>
        /// Empty claim type and category arguments are passed to GetOverviewApprovalFlow for the
        /// summary grid.
        /// </summary>
        public void BindOverview()
        {
            gvOverview.DataSource = GetOverviewApprovalFlow("", "", true);
            gvOverview.DataBind();
        }

        /// <summary>
        /// Copies one employee's flows to another. It checks the source has flows, clears the
        /// target, and copies the source's master flows. It then loads the target's new master rows
        /// and adds child rows from the source's matching master and child flows. Returns true only
        /// after every step and the audit entry succeed, and prompts with the page URL on success.
        /// </summary>
        public bool ProcessApprovalFlow(string sEmpNoFrom, string sEmpNoTo)
        {
            OpenDB();
            ClmAppFlowMasterAdapter objAppFlow = new ClmAppFlowMasterAdapter();
            
            //Check the flow of user going to copy
            if (!objAppFlow.IsEmpApprovalFlowsExists(ref DbConn, sEmpNoFrom))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                CloseDB();
                return false;
            }

            //Delete the user going to paste past
            if (!objAppFlow.ClearEmpApprovalFlow(ref DbConn, false, sEmpNoTo))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                CloseDB();
                return false;
            }

            //Copy the user (from) master flow into (to)
            if (!objAppFlow.CopyEmployeeMasterFlows(ref DbConn, false, sEmpNoFrom, sEmpNoTo))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                CloseDB();
                return false;
            }

            //Get the user (to) master flow
            ClmAppFlowMasterAdapter.Parameter objParam = new ClmAppFlowMasterAdapter.Parameter();
            objParam.Query.EmpNo = sEmpNoTo.Trim();
            // Parameter.Query.EmpNo limits the load to the target employee's master rows, which
            // were just copied and now have their own IDs.
            if (!objAppFlow.Open(ref DbConn, "dtEmpMasterFlowTo", objParam))
            {
                ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                CloseDB();
                return false;
            }

            DataTable dtEmpMasterFlowTo = DbConn.dbDataSet.Tables["dtEmpMasterFlowTo"];
            if (dtEmpMasterFlowTo != null && dtEmpMasterFlowTo.Rows.Count > 0)
            {
                //Get the user (from) master flow
                if (!objAppFlow.GetEmpMasterAndChildFlow(ref DbConn, "dtEmpFromMasterFlow", sEmpNoFrom, EClaimSession.NewApprovalCategory))
                {
                    ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                    CloseDB();
                    return false;
                }

                DataTable dtEmpMasterFlowFrom = DbConn.dbDataSet.Tables["dtEmpFromMasterFlow"];
                if (dtEmpMasterFlowFrom != null && dtEmpMasterFlowFrom.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtEmpMasterFlowTo.Rows)
                    {
                        DataView dv = new DataView(dtEmpMasterFlowFrom);
                        // Source rows match a target master row by claim type and category, and
                        // each match adds one child under the target's ID.
                        dv.RowFilter = "CLAIM_TYPE = '" + dr["CLAIM_TYPE"].ToString().Trim() +
                                       "' AND APP_CATEGORY_CODE = '" + dr["APP_CATEGORY_CODE"].ToString().Trim() + "'";
                        if (dv.Count > 0)
                        {
                            // One child item is reused for every match. All five fields are
                            // reassigned on each pass before Insert.
                            ClmAppFlowChildItem objChildItem = new ClmAppFlowChildItem();
                            for (int iLoop = 0; iLoop < dv.Count; iLoop++)
                            {
                                objChildItem.MasterId = dr["ID"].ToInt32();
                                objChildItem.Limit_From = dv[iLoop].Row["LIMIT_FROM"].ToDouble();
                                objChildItem.Limit_To = dv[iLoop].Row["LIMIT_TO"].ToDouble();
                                objChildItem.App_Path_Code = dv[iLoop].Row["APP_PATH_CODE"].ToString();
                                objChildItem.Start_Point = dv[iLoop].Row["START_POINT"].ToInt32();

                                ClmAppFlowChildAdapter objAdapter = new ClmAppFlowChildAdapter();
                                if (!objAdapter.Insert(ref DbConn, false, objChildItem))
                                {
                                    ScriptMgrMsgPrompt(DbConn.ErrMsg, true, "");
                                    CloseDB();
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            if (!AuditRecord("COPY APPROVAL FLOW FROM " + sEmpNoFrom.Trim() + " TO " + sEmpNoTo.Trim()))
            {
                return false;
            }
            ScriptMgrMsgPrompt("Approval flows are copied successfully.", true, "MaintainApprovalFlow.aspx");

            CloseDB();
            return true;
        }

        #endregion 

        #region Validation

        /// <summary>
        /// Finds the highest level with a selection by scanning cells from iStartIndex down to just
        /// above iEndIndex. It then requires every level below it to be selected. With 10 and 0,
        /// and levels 1 and 3 selected, the highest is 3, level 2 is empty, so it prompts, closes
        /// the connection and returns false. No selection at all passes.
        /// </summary>
        public bool ValidateApproverDropDown(GridViewRow row, int iStartIndex, int iEndIndex, string sDdlName)
        {
            int iHierarchy = 0;

            for (int iLoop = iStartIndex; iLoop > iEndIndex; iLoop--)
            {
                // Check for higher approver if selected
                DropDownList ddlLevel = (DropDownList)row.Cells[iLoop].FindControl(sDdlName + iLoop);
                if (ddlLevel != null && ddlLevel.SelectedIndex > 0)
                {
                    iHierarchy = iLoop;
                    break;
                }
            }

            for (int iLoop = 1; iLoop < iHierarchy; iLoop++)
            {
                // Check no approver if higher approver is selected
                DropDownList ddlLevel = (DropDownList)row.Cells[iLoop].FindControl(sDdlName + iLoop);
                if (ddlLevel != null && ddlLevel.SelectedIndex < 1)
                {
                    string strMessage = "Please select {0} Approver for Level " + iLoop + ".";
                    strMessage = String.Format(strMessage, sDdlName.Contains("StandIn") ? "Stand In" : string.Empty);
                    ScriptMgrMsgPrompt(strMessage, true, "");
                    CloseDB();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same gap rule as above. Here the level number in the control name starts at 5 and drops
        /// by one each pass, separate from the cell index. With 10 and 0 it checks names 5 down to
        /// 1 first; names 0 and below match no control.
        /// </summary>
        public bool ValidateStandInApproverDropDown(GridViewRow row, int iStartIndex, int iEndIndex, string sDdlName)
        {
            int iHierarchy = 0;
            int iLevelStart = 5;
            for (int iLoop = iStartIndex; iLoop > iEndIndex; iLoop--)
            {
                // Check for higher approver if selected
                DropDownList ddlLevel = (DropDownList)row.Cells[iLoop].FindControl(sDdlName + iLevelStart);
                if (ddlLevel != null && ddlLevel.SelectedIndex > 0)
                {
                    iHierarchy = iLevelStart;
                    break;
                }
                iLevelStart--;
            }

            for (int iLoop = 1; iLoop < iHierarchy; iLoop++)
            {
                // Check no approver if higher approver is selected
                DropDownList ddlLevel = (DropDownList)row.Cells[iLoop].FindControl(sDdlName + iLoop);
                if (ddlLevel != null && ddlLevel.SelectedIndex < 1)
                {
                    string strMessage = "Please select {0} Approver for Level " + iLoop + ".";
                    strMessage = String.Format(strMessage, sDdlName.Contains("StandIn") ? "Stand In" : string.Empty);
                    ScriptMgrMsgPrompt(strMessage, true, "");
                    return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Builds a RowFilter that excludes the given approver codes. For codes A01 and B02 the
        /// text "A01,B02," is trimmed to "A01,B02", passed through ToReplace, split, and quoted as
        /// "sEmpID NOT IN('A01','B02')". A null or empty table gives an empty filter, which keeps
        /// all rows.
        /// </summary>
        public string FilterApproverList(DataTable dtApprover)
        {
            if (dtApprover != null && dtApprover.Rows.Count > 0)
            {
                string strApprover = string.Empty;
                foreach (DataRow dr in dtApprover.Rows)
                {
                    strApprover = strApprover + dr["APPROVER_CODE"].ToString().Trim() + ",";
                }

                if (strApprover.Length > 0)
                {
                    strApprover = strApprover.Substring(0, strApprover.Length-1);
                    return "sEmpID NOT IN('" + string.Join("','", strApprover.ToReplace().Split(',')) + "')";
                }

                return string.Empty;
            }

            return string.Empty;
        }
    }
}
