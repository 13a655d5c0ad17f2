/*
 * Shows one employee's approval flow for the chosen flow group and query as a grid of per-level
 * drop-downs, and saves or removes it. Page_Load sets the row count, loads the employee's saved
 * flow and the two selectors on first load only, then on every request reads the saved levels into
 * dtApprovalFlow and rebuilds the grid. The grid is rebuilt on postbacks too, so btnSave_Click can
 * find the drop-downs by ID. Each drop-down ID is built from the flow group, query and level, and
 * btnSave_Click rebuilds those IDs from the same selections.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class UserSettingChild : FrontEndBasePage
    {
        /// <summary>
        /// Number of approval rows to build; CheckOverwrite only raises it, so an
        /// ApprovalLevelCount of 8 gives 8 rows while 3 still gives 5.
        /// </summary>
        private int iControlCount = 5; // return minimum 5 level
        /// <summary>
        /// Saved levels for the selected flow group, query and employee; stays null when the
        /// adapter returns nothing, and BindControl then preselects nothing.
        /// </summary>
        private DataTable dtApprovalFlow;
        /// <summary>
        /// Employee's saved flow read on first load; FillDdl uses its first row to preselect the
        /// flow group and query.
        /// </summary>
        private DataTable dtEmpAppFlow;

        protected void Page_Load(object sender, EventArgs e)
        {
            // One connection serves every adapter call below and is closed at the end of the load.
            OpenDB();

            InitializeControl();

            // Must run before GenerateControls, which loops up to iControlCount.
            CheckOverwrite();

            if (!IsPostBack)
            {

                lblEmp.Text = System.Web.HttpUtility.HtmlEncode(Request.Params["empname"].Trim() + " [" + Request.Params["empno"].Trim() + "] ");
                
                // Loaded before FillDdl, which reads dtEmpAppFlow to choose the initial
                // selections.
                GetEmpAppFlow();

                FillDdl();                 
            }

            // Runs after FillDdl so the selector values it reads are already set on first load.
            GetApprovalFlow();

            // Rebuilt on every request, postbacks included, so the dynamic drop-downs exist again
            // before the button handlers read them.
            GenerateControls();

            CloseDB();
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        public void CheckOverwrite()
        {
            // Values of 5 or less keep the default of 5 rows.
            if (EClaimSession.ApprovalLevelCount > 5)
            {
                iControlCount = EClaimSession.ApprovalLevelCount;
            }
        }

        public void GetApprovalFlow()
        {
            EmpApprovalFlowAdapter flowAdapter = new EmpApprovalFlowAdapter();
            // An empty selection falls back to "__" before the adapter query.
            string flowGroup = (!string.IsNullOrEmpty(ddlFlowGroup.SelectedValue.Trim())) ? ddlFlowGroup.SelectedValue.Trim() : "__";
            string query = (!string.IsNullOrEmpty(ddlQuery.SelectedValue.Trim())) ? ddlQuery.SelectedValue.Trim() : "__";
            System.Collections.Generic.IEnumerable<EmpApprovalFlowItem> list = flowAdapter.GetEmpApprovalFlow(ref DbConn, flowGroup, query, Request.Params["empno"].Trim());

            if (list != null && list.Any())
            {
                dtApprovalFlow = list.IEnumToDt();
            }
        }

        public void GetEmpAppFlow()
        {
            EmpApprovalFlowAdapter empApp = new EmpApprovalFlowAdapter();

            dtEmpAppFlow = empApp.GetEmpLightFlow(ref DbConn, Request.Params["empno"].Trim());
        }

        public void GenerateControls()
        {           
            pnlData.Dispose(); // clear controls
            string flowGroup = (!string.IsNullOrEmpty(ddlFlowGroup.SelectedValue.Trim())) ? ddlFlowGroup.SelectedValue.Trim() : "__";

            HtmlTable tblFlow = new HtmlTable();
            tblFlow.ID = "tblFlow";
            tblFlow.Attributes.Add("runat", "server");
            tblFlow.Attributes.Add("class", "grid");
            tblFlow.Attributes.Add("cellpadding", "1");
            tblFlow.Attributes.Add("cellspacing", "1");
            tblFlow.Attributes.Add("style", "border-top: none");
            
            SetupTableAdapter stAdapter = new SetupTableAdapter();
            SetupTableAdapter.Parameter parameter = new SetupTableAdapter.Parameter();
            
            // These session values filter which employees GetSetupTable returns as choices for
            // every drop-down.
            parameter.Query.dtLogin = LoginSession.LoginDate.ToDateTime();
            parameter.Query.IsEnabledLvAppr = EClaimSession.EnableLvAppr;
            parameter.Query.Company = LoginSession.Company;
            parameter.Query.ShowTerminated = EClaimSession.ShowTerminatedSup;
            System.Collections.Generic.IEnumerable<SetupTableItem> list = stAdapter.GetSetupTable(ref DbConn, parameter);

            if (list != null && list.Any())
            {
                DataTable dtSetup = list.IEnumToDt();

                for (int i = 1; i <= iControlCount; i++)
                {
                    HtmlTableRow tr = new HtmlTableRow();
                    HtmlTableCell tdHead = new HtmlTableCell();
                    tdHead.Attributes.Add("width", "20%");
                    HtmlTableCell tdData = new HtmlTableCell();
                    tdData.ID = "tdSup_" + i;
                    tdData.Attributes.Add("width", "30%");
                    HtmlTableCell tdHead2 = new HtmlTableCell();
                    tdHead2.Attributes.Add("width", "20%");
                    HtmlTableCell tdData2 = new HtmlTableCell();
                    tdData2.ID = "tdStandIn_" + i;
                    tdData2.Attributes.Add("width", "30%");
                    
                    HtmlTableCell dot = new HtmlTableCell();
                    dot.Controls.Add(new LiteralControl(":")); 
                    HtmlTableCell dot2 = new HtmlTableCell();
                    dot2.Controls.Add(new LiteralControl(":"));
                    
                    tdHead.Controls.Add(new LiteralControl("<asp:Label id='Label1' runat='server' Class='SegoeUiLabel'>" + "Level " + i + "</asp:Label>"));
                    tdHead2.Controls.Add(new LiteralControl("<asp:Label id='Label1' runat='server' Class='SegoeUiLabel'>" + "Stand-in " + i + "</asp:Label>"));

                    DropDownList ddlSup = new DropDownList();
                    // For example, flow group G1, query Q1 and level 3 give "ddlSup_G1_Q1_3";
                    // btnSave_Click looks the control up by this exact pattern. The query part
                    // here has no "__" fallback.
                    ddlSup.ID = "ddlSup_" + flowGroup + "_" + ddlQuery.SelectedValue.Trim() + "_" + i;
                    ddlSup.Attributes.Add("Class", "SegoeUiLabel");
                    // Both drop-downs in a row are bound to the same employee list; only the saved
                    // column used for preselection differs.
                    BindControl(ddlSup, i, "LEVEL", dtSetup);
                    tdData.Controls.Add(ddlSup);

                    DropDownList ddlStandin = new DropDownList();
                    ddlStandin.ID = "ddlStandin_" + flowGroup + "_" + ddlQuery.SelectedValue.Trim() + "_" + i;
                    ddlStandin.Attributes.Add("Class", "SegoeUiLabel");
                    BindControl(ddlStandin, i, "STANDIN", dtSetup);
                    tdData2.Controls.Add(ddlStandin);

                    tr.Cells.Add(tdHead);
                    tr.Cells.Add(dot);
                    tr.Cells.Add(tdData);
                    tr.Cells.Add(tdHead2);
                    tr.Cells.Add(dot2);
                    tr.Cells.Add(tdData2);

                    tblFlow.Rows.Add(tr);
                }
            }             
            
            pnlData.Controls.Add(tblFlow);
        }

        /// <summary>
        /// Fills a drop-down with employees, adds a blank first item, and preselects the value
        /// saved for this level. With the blank first item, SelectedIndex &gt; 0 means a real
        /// employee is chosen.
        /// </summary>
        public void BindControl(DropDownList ddl, int iLevel, string sType, DataTable dtSetup)
        {
            ddl.Items.Clear();
            ddl.DataTextField = "sEmpName";
            ddl.DataValueField = "sEmpID";
            ddl.DataSource = dtSetup;
            ddl.DataBind();
            ddl.Items.Insert(0, new ListItem("", ""));
            string colName = (sType == "LEVEL") ? "sSupervisorCode" : "sStandIn";

            if (dtApprovalFlow != null)
            {
                if (dtApprovalFlow.Rows.Count > 0)
                {
                    DataView dvApprovalFlow = dtApprovalFlow.DefaultView;
                    // The filter is set on the shared DefaultView, so each call replaces the
                    // filter left by the previous level.
                    dvApprovalFlow.RowFilter = "dLevel = " + iLevel;
                    if (dvApprovalFlow.Count > 0)
                    {
                        string selValue = dvApprovalFlow[0].Row[colName].ToString().Trim();
                        // A saved code that is not in the current employee list is ignored, and
                        // the blank item stays selected.
                        if (ddl.Items.FindByValue(selValue) != null)
                        {
                            ddl.SelectedValue = selValue;
                        }
                    }
                }
                else
                {
                    Lorrerex.WebUtil.WebControl.SetDDLSelectedItem(ddl, string.Empty);
                }
 
                // The Remove button is shown only when a level-1 supervisor is preselected, so it
                // appears only when a saved flow exists.
                if (iLevel == 1 && sType.EqualsIgnoreCase("Level"))
                {
                    btnRemove.Visible = (ddl.SelectedIndex > 0);
                }
            }
        }

        /// <summary>
        /// Binds both selectors with a blank first item, defaults them to the first real entry,
        /// then moves them to the employee's saved group and query when one exists.
        /// </summary>
        public void FillDdl()
        {
            ApprovalFlowGroupAdapter flowGroupAdapter = new ApprovalFlowGroupAdapter();
            FlowQueryAdapter queryAdapter = new FlowQueryAdapter();
            ddlFlowGroup.DataSource = flowGroupAdapter.Open(ref DbConn, string.Empty);
            ddlFlowGroup.DataBind();
            ddlFlowGroup.Items.Insert(0, new ListItem("", ""));

            ddlQuery.DataSource = queryAdapter.Open(ref DbConn, string.Empty);
            ddlQuery.DataBind();
            ddlQuery.Items.Insert(0, new ListItem("", ""));

            // Only the query list's count is checked, yet both selectors are set to index 1.
            if (ddlQuery.Items.Count > 1)
            {
                ddlFlowGroup.SelectedIndex = 1;
                ddlQuery.SelectedIndex = 1;
            }

            // A saved flow overrides the index-1 default above.
            if (dtEmpAppFlow != null && dtEmpAppFlow.Rows.Count > 0)
            {
                string flowGrp = dtEmpAppFlow.Rows[0]["FLOW_GROUP"].ToString().Trim();
                string query = dtEmpAppFlow.Rows[0]["QUERY"].ToString().Trim();
                 
                ddlFlowGroup.SelectByValue(flowGrp);
                ddlQuery.SelectByValue(query);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank item added in FillDdl.
            if(ddlFlowGroup.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please Select Flow Group");
                return;
            }
            if(ddlQuery.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please Select Query");
                return;
            }

            EmpApprovalFlowAdapter empFlowAdapter = new EmpApprovalFlowAdapter();

            OpenDB();

            string empNo = Request.Params["empno"].Trim();
            string flowGroup = ddlFlowGroup.SelectedValue.Trim();
            string query = ddlQuery.SelectedValue.Trim();

            // Saving stops when the adapter reports that this employee already uses another query
            // in the same flow group.
            if (empFlowAdapter.MultipleQueryInvolved(ref DbConn, empNo, flowGroup, query))
            {
                MsgBox.MsgPrompt(this.Page, "Employee is not allowed to have multiple queries under one flow group.");
                CloseDB();
                return;
            }

            EmpApprovalFlowItem empflowItem = new EmpApprovalFlowItem();
            empflowItem.sFlowGroup = flowGroup;
            empflowItem.sQuery = query;
            empflowItem.sEmpNo = empNo;

            // The whole saved flow for this employee, group and query is removed first, then
            // rewritten level by level from the grid.
            empFlowAdapter.Delete(ref DbConn, empflowItem); // clear existing record

            // Levels with no supervisor chosen are skipped, so levels keep their row numbers:
            // choosing rows 1 and 3 saves dLevel 1 and 3.
            for (int i = 1; i <= iControlCount; i++)
            {
                if (FindControl("tblFlow") is HtmlTable)
                {
                    // The IDs match those built in GenerateControls because the same trimmed
                    // selector values are used.
                    DropDownList ddlSup = FindControl("ddlSup_" + flowGroup + "_" + query + "_" + i) as DropDownList;
                    DropDownList ddlStandin = FindControl("ddlStandin_" + flowGroup + "_" + query + "_" + i) as DropDownList;

                    if (ddlSup != null && ddlSup.SelectedIndex > 0)
                    {
                        EmpApprovalFlowItem item = new EmpApprovalFlowItem();

                        item.sFlowGroup = flowGroup;
                        item.sQuery = query;
                        item.sEmpNo = Request.Params["empno"].Trim();
                        item.dLevel = i;
                        item.sSupervisorCode = ddlSup.SelectedValue.Trim();
                        item.sStandIn = ddlStandin.SelectedValue.Trim();
                        
                        // Stops at the first failed insert and closes the connection without
                        // showing the success message.
                        if (!empFlowAdapter.Insert(ref DbConn, item))
                        {
                            MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
                            CloseDB();
                            return;
                        }
                    }
                }
            }           

            CloseDB();
            MsgBox.MsgPrompt(this.Page, "Approval Flow Updated Successfully.");
        }

        protected void btnRemove_OnClick(object sender, EventArgs e)
        {
            // Does nothing unless both a flow group and a query are selected.
            if (ddlFlowGroup.SelectedIndex > 0 && ddlQuery.SelectedIndex > 0)
            {
                OpenDB();

                EmpApprovalFlowAdapter ea = new EmpApprovalFlowAdapter();

                EmpApprovalFlowItem item = new EmpApprovalFlowItem();
                item.sFlowGroup = ddlFlowGroup.SelectedValue.Trim();
                item.sQuery = ddlQuery.SelectedValue.Trim();
                item.sEmpNo = Request.Params["empno"].Trim();

                if (!ea.Delete(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);

                    CloseDB();
                    return;
                }

                // Reloading the same URL runs a fresh first load, so the selectors and grid show
                // the data as it stands after the delete.
                MsgBox.PromptAndRedirect(Page, "Record deleted successfully.", Request.RawUrl);

                CloseDB();
            }
        }
    }
}
