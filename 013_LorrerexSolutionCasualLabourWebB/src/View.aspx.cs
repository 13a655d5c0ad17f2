/*
 * Lists casual-labour transaction rows for a chosen date range, event, shift, status and grouping,
 * and lets users edit the ticked rows inline and then save, submit, resubmit, withdraw, approve,
 * reject, assign a shift or export a PDF. Page_Load fills the dropdowns only on the first request
 * but calls BindData on every request, so the grid is rebuilt before any button handler runs.
 * BindData queries the manager and keeps the last filter values in ViewState to decide whether
 * paging starts again. It then rebuilds the grid columns from the layout table and loads the route
 * and employee lookups that GridViewRowBound uses. GridViewRowBound fills each editable cell with
 * a label, text box or dropdown, and GetCasualLabourItems later reads those controls back from
 * ticked rows by their "txt_" and "ddl_" IDs. The "trans" request key value "Approve" switches the
 * page between approve mode and view mode throughout.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using Lorrerex.Web.Controls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.CasualLabour.Interfaces;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Web.UI.WebControls;
using CodeParam = Lorrerex.Solution.CasualLabour.Params.CodeParam;
using EmpParam = Lorrerex.Solution.CasualLabour.Params.EmpParam;

namespace Lorrerex.Solution.CasualLabour.Web.Base
{
    /// <summary>
    /// The attribute names "hr", "entry" and "sup"; the methods below branch further on the sign-in
    /// role, including "emp" and "viewer".
    /// </summary>
    [RoleAttribute("hr,entry,sup")]
    public class BaseView : Core.BasePage
    {

        /// <summary>
        /// Control fields matched to the markup by ID. The date pickers, event, shift, status and
        /// employee boxes feed the BindData query, and the action buttons work on the rows whose
        /// CHECKBOX is ticked.
        /// </summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpStartDate;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpEndDate;
        protected global::System.Web.UI.WebControls.Label lblEvent;
        protected global::System.Web.UI.WebControls.DropDownList ddlEvent;
        protected global::System.Web.UI.WebControls.DropDownList ddlShift;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::Lorrerex.Web.Controls.BaseCustomGridView gvView;
        protected global::Lorrerex.Web.Controls.BaseCustomPager custPager;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnReSubmit;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnApprove;
        protected global::System.Web.UI.WebControls.Button btnReject;
        protected global::System.Web.UI.WebControls.Label lblSupRemark;
        protected global::System.Web.UI.WebControls.TextBox txtSupRemark;
        protected global::System.Web.UI.WebControls.Label lblEvent2;
        protected global::System.Web.UI.WebControls.DropDownList ddlEvent2;
        protected global::System.Web.UI.WebControls.Button btnEvent2;
        protected global::System.Web.UI.WebControls.Button btnExport;


        #region Fields

        /// <summary>
        /// Per-request cache behind Layout: one row per grid field, with TABLE_NAME, SORT_NO,
        /// VISIBLE, WIDTH, DISPLAY_NAME, FIELD_NAME, EDITABLE and CATEGORY.
        /// </summary>
        private DataTable _layout;
        /// <summary>
        /// Per-request cache behind Event. It holds event rows joined to their detail rows, so one
        /// event can take several rows, one per shift.
        /// </summary>
        private DataTable _event;

        private Solution.CasualLabour.Managers.Approval.RouteManager _casualLabourRouteManager;
        /// <summary>
        /// Cost-centre codes in which the signed-in supervisor may submit or edit. Each list is
        /// built at most once per request.
        /// </summary>
        private List<string> _supSubmitGroup;
        private List<string> _supEditGroup;

        #endregion

        #region Properties

        /// <summary>
        /// Loaded on first use for module and type "CasualLabour" and then reused for the rest of
        /// the request. InitGrid, GetCasualLabourItems, GetControls and BindData's route check all
        /// read this same table.
        /// </summary>
        private DataTable Layout
        {
            get
            {
                if (this._layout != null) return this._layout;
                var queryParam = new LayoutParam() { Query = { Module = "CasualLabour", Type = "CasualLabour" } };
                this._layout = new CasualLabour.Handlers.LayoutHandler(this.Credential).GetByLanguage(queryParam);
                return this._layout;
            }
        }

        /// <summary>
        /// The getter loads lazily. FillDdlEvent also sets it again through the setter, so GetShift
        /// labels follow the current date range after the dates change.
        /// </summary>
        private DataTable Event
        {
            get
            {
                if (this._event != null) return this._event;
                this._event = this.GetEvent();
                return this._event;
            }
            set { this._event = value; }
        }

        /// <summary>
        /// Set only in BindData, when the layout has a route or status-text field and the result
        /// has at least one ID. Otherwise it stays null when passed to GetRoute.
        /// </summary>
        private DataTable Route { get; set; }

        /// <summary>
        /// Keyed by trimmed EMP_NO; BindData uses it to turn SUBMITTED_BY and MODIFIED_BY numbers
        /// into display names.
        /// </summary>
        private Dictionary<string, Emp> Emps { get; set; }

        /// <summary>
        /// Distinct non-blank transaction IDs of the rows on the current page; they are passed to
        /// the route lookup.
        /// </summary>
        private List<Int32> Ids { get; set; }

        private Solution.CasualLabour.Managers.Approval.RouteManager CasualLabourRouteManager
        {
            get
            {
                if (this._casualLabourRouteManager != null) return this._casualLabourRouteManager;
                this._casualLabourRouteManager = new Solution.CasualLabour.Managers.Approval.RouteManager(this.Credential);
                return this._casualLabourRouteManager;
            }
        }

        /// <summary>
        /// Reads the approval-group rows for the signed-in supervisor and keeps the CODE of each
        /// row whose trimmed LEVEL appears in the comma-separated SupSubmitCasualLabour setting.
        /// For example, setting "1,2" with rows (LEVEL 1, CODE CC01) and (LEVEL 3, CODE CC02) gives
        /// ["CC01"]. The split entries are compared as written, without trimming.
        /// </summary>
        private List<string> SupSubmitGroup
        {
            get
            {
                if (this._supSubmitGroup != null) return this._supSubmitGroup;

                var handler = new Shared.Handlers.ApprovalGroupHandler(this.Credential);
                var param = new Shared.Params.ApprovalGroupParam() { Query = { Module = "CasualLabour", SupNo = this.SignInToken.EmpNo, Flow = "casualLabour" } };
                var table = handler.Get(param);

                var query = new List<string>();
                var supSubmitControls = this.CasualLabourToken.SupSubmitCasualLabour.Split(',').ToList();
                foreach (DataRow row in table.Rows)
                {
                    var level = row["LEVEL"].ToTrim();
                    var code = row["CODE"].ToTrim();
                    if (supSubmitControls.Contains(level)) query.Add(code);
                }

                this._supSubmitGroup = query;
                return query;
            }
        }

        /// <summary>
        /// Same lookup as SupSubmitGroup, but levels are matched against the SupEditCasualLabour
        /// setting. GetSupEdit uses the result to decide which rows a supervisor may edit.
        /// </summary>
        private List<string> SupEditGroup
        {
            get
            {

                if (this._supEditGroup != null) return this._supEditGroup;

                var handler = new Shared.Handlers.ApprovalGroupHandler(this.Credential);
                var param = new Shared.Params.ApprovalGroupParam() { Query = { Module = "CasualLabour", SupNo = this.SignInToken.EmpNo, Flow = "casualLabour" } };
                var table = handler.Get(param);

                var query = new List<string>();
                var supEditControls = this.CasualLabourToken.SupEditCasualLabour.Split(',').ToList();
                foreach (DataRow row in table.Rows)
                {
                    var level = row["LEVEL"].ToTrim();
                    var code = row["CODE"].ToTrim();
                    if (supEditControls.Contains(level)) query.Add(code);
                }

                this._supEditGroup = query;
                return query;
            }
        }

        #endregion

        #region Page

        /// <summary>
        /// Configures the grouping filter in Init, so its MapFieldGrouping is ready when BindData
        /// reads it during Load. The bind mode is overridden only when CoMode is non-empty.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            this.ddlGrouping.ModuleToken = base.CasualLabourToken;
            this.ddlGrouping.FlowType = "casualLabour";
            this.ddlGrouping.MapFieldGroupingSetting = this.GetGrouping();
            if (!string.IsNullOrEmpty(base.CasualLabourToken.CoMode))
                ddlGrouping.GroupingBindMode = base.CasualLabourToken.CoMode;
        }

        /// <summary>
        /// On postbacks, Load runs before the control events, so BindData here rebuilds the grid
        /// and its edit controls before a button handler reads them. Handlers that change the
        /// filters call BindData again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
                // Order matters: InitControls sets the dates that GetEvent filters on, and
                // FillDdlEventShift reads the event that FillDdlEvent has just selected.
                // CreateLayout runs before BindData first reads Layout.
                this.InitControls();
                this.CreateLayout();
                this.FillDdlEvent();
                this.FillDdlEventShift();
                this.FillDdlEvent2();
                this.FillDdlStatus();
            }

            this.BindData();
        }

        #endregion

        #region Control

        protected void dpStartDate_DateChanged(Object sender, DateChangedEventArgs e)
        {
            // Copying the start date makes the range a single day. That is the only case in which
            // FillDdlEvent2 lists shifts to assign.
            this.dpEndDate.Text = this.dpStartDate.Text;

            this.FillDdlEvent();
            this.FillDdlEventShift();
            this.FillDdlEvent2();

            BindData();
        }

        protected void dpEndDate_DateChanged(Object sender, DateChangedEventArgs e)
        {
            this.FillDdlEvent();
            this.FillDdlEventShift();
            this.FillDdlEvent2();

            BindData();
        }

        /// <summary>
        /// Only GridViewRowBound sets this command, and only for the "hr" role; the CommandArgument
        /// carries the row's transaction ID.
        /// </summary>
        protected void gvView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DELETE")
            {
                var id = e.CommandArgument.ToString();
                var manager = new Solution.CasualLabour.Managers.CasualLabourManager(this.Credential);
                var result = manager.Delete(id.ToInt());
                // On failure the grid is not rebound, and the prompt shows the manager's message.
                if (result.Ok == false)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }

                this.BindData();
                MsgBox.Prompt(this, "Record has been deleted.");
            }
        }

        protected void gvView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            this.GridViewRowBound(sender, e);
        }

        /// <summary>
        /// GridView treats a "DELETE" command name as its built-in delete command and raises
        /// RowDeleting, which must be handled when no data source control is attached. The real
        /// work happens in gvView_RowCommand.
        /// </summary>
        protected void gvView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Override
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            this.BindData();
        }

        /// <summary>
        /// Saves the ticked rows one at a time. The first failing item stops the loop and shows its
        /// message; items before it have already been passed to Save, and the grid is not rebound.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            var manager = (ICasualLabourManager)new global::Lorrerex.Solution.CasualLabour.Managers.CasualLabourManager(this.Credential).LoadDll(null);
            // With no ticked rows, or no editable layout fields, the list is empty, so the loop
            // does nothing and the success message still shows.
            var items = this.GetCasualLabourItems();
            foreach (var item in items)
            {
                var result = manager.Save(item);
                if (result.Ok == false)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            this.BindData();
            MsgBox.Prompt(this, "Record has been saved.");
        }

        /// <summary>
        /// Same flow as btnSave_Click, but each item goes to Submit with true. The first failure
        /// stops the loop.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var manager = (ICasualLabourManager)new global::Lorrerex.Solution.CasualLabour.Managers.CasualLabourManager(this.Credential).LoadDll(null);
            var items = this.GetCasualLabourItems();
            foreach (var item in items)
            {
                var result = manager.Submit(item, true);
                if (result.Ok == false)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            this.BindData();
            MsgBox.Prompt(this, "Record has been submitted.");
        }

        /// <summary>
        /// Same flow as btnSubmit_Click but calls ReSubmit; on success it shows the same
        /// "submitted" message.
        /// </summary>
        protected void btnReSubmit_Click(object sender, EventArgs e)
        {
            var manager = (ICasualLabourManager)new global::Lorrerex.Solution.CasualLabour.Managers.CasualLabourManager(this.Credential).LoadDll(null);
            var items = this.GetCasualLabourItems();
            foreach (var item in items)
            {
                var result = manager.ReSubmit(item, true);
                if (result.Ok == false)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            this.BindData();
            MsgBox.Prompt(this, "Record has been submitted.");
        }

        /// <summary>
        /// Withdraws each selected record. The first failure stops the loop and shows its
        /// message.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            var ids = this.GetSelectedId(gvView);
            // Stays null when nothing is ticked. GetSelectedId has already prompted in that case,
            // so the method returns without a second message.
            Shared.Items.ResultItem? result = null;
            foreach (var id in ids)
            {
                // A new manager is created for each ID. The loop stops at the first result that is
                // not Ok, and that result is the one reported.
                var manager = new global::Lorrerex.Solution.CasualLabour.Managers.CasualLabourManager(this.Credential);
                result = manager.Delete(id.ToInt(), true);
                if (result.Value.Ok == false) break;
            }
            if (result == null) return;
            if (result.Value.Ok == false)
            {
                MsgBox.Prompt(this, result.Value.Message);
            }
            else
            {
                this.BindData();
                MsgBox.Prompt(this, "Record has been withdrawn.");
            }
        }

        /// <summary>
        /// The supervisor remark is optional for approval and is the same text passed for every
        /// ticked item.
        /// </summary>
        protected void btnApprove_Click(object sender, EventArgs e)
        {
            var remark = this.txtSupRemark.Text.ToTrim();
            var manager = (ICasualLabourManager)new Solution.CasualLabour.Managers.CasualLabourManager(this.Credential).LoadDll(null);
            var items = this.GetCasualLabourItems();
            foreach (var item in items)
            {
                var result = manager.Approve(item, remark);
                if (result.Ok == false)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            this.BindData();
            MsgBox.Prompt(this, "Record has been approved.");
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            var remark = this.txtSupRemark.Text.ToTrim();
            // Rejection needs a reason, so an empty trimmed remark stops the method before any
            // item is built or sent.
            if (string.IsNullOrEmpty(remark))
            {
                MsgBox.Prompt(this,
                    string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Reason"));
                return;
            }

            var manager = (ICasualLabourManager)new Solution.CasualLabour.Managers.CasualLabourManager(this.Credential).LoadDll(null);
            var items = this.GetCasualLabourItems();
            foreach (var item in items)
            {
                var result = manager.Reject(item, remark);
                if (result.Ok == false)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            this.BindData();
            MsgBox.Prompt(this, "Record has been rejected.");
        }

        /// <summary>
        /// Assigns the shift chosen in ddlEvent2 to every ticked row. The value is passed as text,
        /// so the blank first item sends an empty string.
        /// </summary>
        protected void btnEvent2_Click(object sender, EventArgs e)
        {
            var manager = new Solution.CasualLabour.Managers.CasualLabourManager(this.Credential);
            var items = this.GetCasualLabourItems();
            var shiftId = this.ddlEvent2.SelectedValue;
            foreach (var item in items)
            {
                var result = manager.Assign(item, shiftId);
                if (result.Ok == false)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            this.BindData();
            MsgBox.Prompt(this, "Record has been saved.");
        }

        protected void ddlEvent_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // The shift list depends on the chosen event. It is refilled first so that BindData
            // filters on a shift of the new event.
            this.FillDdlEventShift();
            BindData();
        }

        protected void ddlShift_SelectedIndexChanged(Object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void ddlStatus_SelectedIndexChanged(Object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void custPager_PageChanged(Object sender, CustomPageChangeArgs e)
        {
            // Keeps the page size picked in the pager before rebinding. BindData then pages with
            // the pager's PageIndex.
            this.custPager.PageSize = e.CurrentPageSize;

            this.BindData();
        }

        #endregion

        #region Dropdown List

        /// <summary>
        /// Reloads Event for the current dates and lists one item per event. ToTable(true, ...)
        /// collapses the per-shift rows to distinct ID/EVENT_CODE pairs. The blank first item means
        /// no event filter. An "eventId" request key, when it matches an item, preselects it.
        /// </summary>
        private void FillDdlEvent()
        {
            var eventId = RequestKeys["eventId"];

            this.Event = this.GetEvent();
            var dt = this.Event.DefaultView.ToTable(true, new[] { "ID", "EVENT_CODE" });
            ddlEvent.Items.Clear();
            ddlEvent.Items.Add("");
            foreach (DataRow row in dt.Rows)
            {
                var li = new ListItem(row["EVENT_CODE"].ToTrim(), row["ID"].ToTrim());
                ddlEvent.Items.Add(li);
            }

            //Set selected value
            if (ddlEvent.Items.FindByValue(eventId) != null) ddlEvent.Items.FindByValue(eventId).Selected = true;
        }

        /// <summary>
        /// Runs only when the AssignEventShift setting is "1". The list is cleared first and left
        /// empty, with no blank item, unless the start and end dates are equal. Each item shows the
        /// DESCRIPTION (or EVENT_CODE when that is blank) and the shift times, e.g. "Day [08:00 -
        /// 16:00]", and uses the SHIFT_ID as its value.
        /// </summary>
        private void FillDdlEvent2()
        {
            if (CasualLabourToken.AssignEventShift == "1")
            {
                ddlEvent2.Items.Clear();

                var startDate = dpStartDate.Text.ToDate();
                var endDate = dpEndDate.Text.ToDate();
                if (startDate != endDate) return;

                var dt = GetEvent2();

                ddlEvent2.Items.Add("");
                foreach (DataRow row in dt.Rows)
                {
                    var description = row["DESCRIPTION"].ToTrim();
                    if (string.IsNullOrEmpty(description)) description = row["EVENT_CODE"].ToTrim();
                    description += string.Format(" [{0:HH:mm} - {1:HH:mm}]", row["SHIFT_START_TIME"].ToDateTime(),
                        row["SHIFT_END_TIME"].ToDateTime());
                    var li = new ListItem(description, row["SHIFT_ID"].ToTrim());
                    ddlEvent2.Items.Add(li);
                }
            }
        }

        /// <summary>
        /// Lists the event's detail rows as "RateDetailCode [start-end]" with the detail ID as
        /// value, and returns with an empty list when no event is chosen. There is no blank item,
        /// so a DropDownList with items always has a selection, and BindData then filters on the
        /// first shift unless another one is picked.
        /// </summary>
        private void FillDdlEventShift()
        {
            this.ddlShift.Items.Clear();

            var eventId = this.ddlEvent.SelectedValue;
            if (string.IsNullOrEmpty(eventId)) return;

            var param = new EventDetailParam()
                            {
                                Field = EventDetailParam.Fields.Id|EventDetailParam.Fields.EventCode|EventDetailParam.Fields.EventTime,
                                Query = { LinkId = eventId.ToInt() }
                            };
            var shifts = new CasualLabour.Handlers.EventDetailHandler(this.Credential).GetEntities(param).ToList();
            foreach (var shift in shifts)
            {
                var text = string.Format("{0} [{1}-{2}]", shift.RateDetailCode, shift.StartTime, shift.EndTime);
                var li = new ListItem(text, shift.Id.ToString());
                this.ddlShift.Items.Add(li);
            }

            //Set selected value
            if (ddlShift.Items.FindByValue(eventId) != null) ddlShift.Items.FindByValue(eventId).Selected = true;
        }

        private void FillDdlStatus()
        {
            var manager = new CasualLabour.Managers.CodeManager(this.Credential);
            // Scanned rows have a blank status, listed as "B" (Blank), so they can be submitted.
            var statuses = manager.GetStatus(false, true);
            this.ddlStatus.Items.Clear();
            foreach (var status in statuses)
            {
                var li = new ListItem(status.Description, status.Code);
                this.ddlStatus.Items.Add(li);
            }
        }

        #endregion

        #region Code

        /// <summary>
        /// Seeds every ViewState key that BindData compares. BindData calls ToString on them, which
        /// would fail on a missing key.
        /// </summary>
        private void InitControls()
        {
            this.ViewState["Company"] = "";
            this.ViewState["CostCentre"] = "";
            this.ViewState["EventCode"] = "";
            this.ViewState["Shift"] = "";
            this.ViewState["StartDate"] = "";
            this.ViewState["EndDate"] = "";
            this.ViewState["Status"] = "";

            // Approve mode shows the remark box and the approve and reject buttons, and hides the
            // status filter. View mode grants buttons by role below.
            if (RequestKeys["trans"] == "Approve")
            {
                (this.Master.FindControl("smb") as Lorrerex.Solution.Web.Base.Controls.BaseSiteMapBar).PageTitle = "Approve CasualLabour";
                this.lblSupRemark.Visible = true;
                this.txtSupRemark.Visible = true;
                this.btnApprove.Visible = true;
                this.btnReject.Visible = true;
                this.trStatus.Visible = false;
            }
            else
            {
                (this.Master.FindControl("smb") as Lorrerex.Solution.Web.Base.Controls.BaseSiteMapBar).PageTitle = "View CasualLabour";
                // "entry" users, and supervisors whose SupSubmitCasualLabour flag is true, may
                // save, submit and resubmit. "hr" gets save, submit and withdraw but not resubmit.
                if (base.SignInToken.Role == "entry" ||
                    (base.SignInToken.Role == "sup" && this.SupSubmitCasualLabour == true))
                {
                    this.btnSave.Visible = true;
                    this.btnSubmit.Visible = true;
                    this.btnReSubmit.Visible = true;
                }

                if (this.SignInToken.Role == "hr")
                {
                    this.btnSave.Visible = true;
                    this.btnSubmit.Visible = true;
                    this.btnDelete.Visible = true;
                }


                // The assign-shift controls appear only when the AssignEventShift setting is "1",
                // for "hr", "entry" and submitting supervisors.
                if (this.CasualLabourToken.AssignEventShift == "1")
                {
                    if (this.SignInToken.Role == "hr" || this.SignInToken.Role == "entry" ||
                        (this.SignInToken.Role == "sup" && this.SupSubmitCasualLabour == true))
                    {
                        this.lblEvent2.Visible = true;
                        this.ddlEvent2.Visible = true;
                        this.btnEvent2.Visible = true;
                    }
                }
            }

            // The pickers default to today only in view mode. In approve mode they keep whatever
            // the markup gives them.
            if (RequestKeys["trans"] != "Approve")
            {
                this.dpStartDate.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
                this.dpEndDate.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Rebuilds the grid's columns on every bind from the layout rows for tableName, ordered by
        /// SORT_NO. Each field name is normalised by dropping "$" and keeping the segment after the
        /// first dot, so "$T.EMP_NAME" becomes "EMP_NAME" and "A.B.C" becomes "B". Rows with
        /// VISIBLE other than "1" add no column.
        /// </summary>
        private void InitGrid(DataTable table, GridView gv, string tableName)
        {
            gv.Columns.Clear();

            var dv = new DataView(this.Layout) { Sort = "SORT_NO", RowFilter = $"TABLE_NAME='{tableName}'" };
            for (var i = 0; i < dv.Count; i++)
            {
                var visible = dv[i]["VISIBLE"].ToTrim();
                var width = dv[i]["WIDTH"].ToInt();
                var header = dv[i]["DISPLAY_NAME"].ToTrim();
                var field = dv[i]["FIELD_NAME"].ToTrim();
                var editable = dv[i]["EDITABLE"].ToTrim();
                field = field.Replace("$", "");
                if (field.Contains(".")) {
                    var fieldArray = field.Split('.');
                     field = fieldArray[1].ToTrim();
                    }
                // These optional fields get no column when the query result lacks them, so the
                // layout may list them even when the result does not carry them.
                switch (field)
                {
                    case "EMP_NAME":
                        if (table.Columns.Contains("EMP_NAME") == false) continue;
                        break;
                    case "EMP_ALIAS":
                        if (table.Columns.Contains("EMP_ALIAS") == false) continue;
                        break;
                    case "MOBILE_PHONE":
                        if (table.Columns.Contains("MOBILE_PHONE") == false) continue;
                        break;
                }

                if (visible == "1")
                {
                    var tf = new TemplateField();
                    switch (field)
                    {
                        case "CHECKBOX":
                            tf.ItemTemplate = new global::Lorrerex.Web.Controls.GridViewTemplate.GvCheckBoxTemplate(field);
                            tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

                            // Only the main grid gets the check-all header; BindData always passes
                            // gvView here.
                            if (gv == gvView)
                            {
                                tf.HeaderTemplate = new global::Lorrerex.Web.Controls.GridViewTemplate.GvCheckBoxHeader();
                            }
                            break;
                        case "DELETE":
                            tf.ItemTemplate = new global::Lorrerex.Web.Controls.GridViewTemplate.GvLinkButtonTemplate(field, "", false);
                            tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            tf.ItemStyle.Width = width;
                            break;
                        case "ROUTE":
                        case "ACTUAL_ROUTE":
                            tf.HeaderText = header;
                            tf.ItemTemplate = new global::Lorrerex.Web.Controls.GridViewTemplate.GvPlaceHolderTemplate(field);
                            tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            break;
                        case "STATUS":
                            tf.HeaderText = header;
                            tf.ItemTemplate = new global::Lorrerex.Web.Controls.GridViewTemplate.GvItemTemplate(field);
                            tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            break;
                        // Fields whose EDITABLE starts with "txt" or equals "ddl" get a
                        // placeholder cell. GridViewRowBound finds it by the field's ID and lets
                        // GetControls choose a label, text box or dropdown. Other fields get a
                        // plain item template.
                        default:
                            if (editable.StartsWith("txt") ||
                                editable == "ddl")
                            {
                                tf.HeaderText = header;
                                tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                                tf.ItemTemplate = new global::Lorrerex.Web.Controls.GridViewTemplate.GvPlaceHolderTemplate(field);
                            }
                            else
                            {
                                tf.HeaderText = header;
                                tf.ItemTemplate = new global::Lorrerex.Web.Controls.GridViewTemplate.GvItemTemplate(field);
                            }
                            break;
                    }
                    gv.Columns.Add(tf);
                }
            }
        }

        /// <summary>
        /// Runs only for admins on the first request, before BindData first reads Layout, so a
        /// synced layout is what the grid is built from.
        /// </summary>
        private void CreateLayout()
        {
            if (!base.SignInToken.IsAdmin) return;

            //Sync layout
            var handler = new global::Lorrerex.Solution.CasualLabour.Handlers.LayoutHandler(this.Credential);
            handler.LoadLayout();
        }

        /// <summary>
        /// The page title is set again on every bind, because the site-map bar's title is not kept
        /// across postbacks here.
        /// </summary>
        private void BindData()
        {
            if (RequestKeys["trans"] == "Approve")
            {
                (this.Master.FindControl("smb") as Lorrerex.Solution.Web.Base.Controls.BaseSiteMapBar).PageTitle = "Approve CasualLabour";
            }
            else
            {
                (this.Master.FindControl("smb") as Lorrerex.Solution.Web.Base.Controls.BaseSiteMapBar).PageTitle = "View CasualLabour";
            }

            //********** Condition **********
            var condition = new Solution.CasualLabour.Items.QueryItem
            {
                Emp = new Shared.Items.EmpItem(),
                MapFieldGrouping = this.ddlGrouping.MapFieldGrouping,
                StartDate = this.dpStartDate.Text.ToDate(),
                EndDate = this.dpEndDate.Text.ToDate(),
                // In approve mode the status list is hidden: the inbox itself keeps to pending rows.
                Status = RequestKeys["trans"] == "Approve" ? "" : this.ddlStatus.SelectedValue,
                Employees = this.txtEmpNo.Text,
            };
            // The event and shift filters apply only when a non-blank value is chosen. ToInt turns
            // the list value into the ID the query needs.
            if (string.IsNullOrEmpty(this.ddlEvent.SelectedValue) == false)
                condition.EventId = this.ddlEvent.SelectedValue.ToInt();
            if (string.IsNullOrEmpty(this.ddlShift.SelectedValue) == false)
                condition.ShiftId = this.ddlShift.SelectedValue.ToInt();

            //********** Bind **********
            var manager = new Solution.CasualLabour.Managers.CasualLabourManager(this.Credential);
            DataTable table;

            // The company and cost-centre selections from the grouping filter are joined into
            // strings, e.g. values ["C1","C2"] give "C1,C2". They are used only to detect a change
            // of filter between requests.
            var company = string.Empty;
            var costCentre = string.Empty;
            var mapFieldGrouping = this.ddlGrouping.MapFieldGrouping;
            foreach (var mapField in mapFieldGrouping)
            {
                if (mapField.Values == null) continue;
                switch (mapField.Key)
                {
                    case "COM":
                        company = string.Join(",", mapField.Values);
                        break;
                    case "CST":
                        costCentre = string.Join(",", mapField.Values);
                        break;
                }
            }

            var eventCode = this.ddlEvent.SelectedValue;
            var shift = this.ddlShift.SelectedValue;
            var startDate = this.dpStartDate.Text.ToDate();
            var endDate = this.dpEndDate.Text.ToDate();
            var status = this.ddlStatus.SelectedValue;

            //paging
            var pageSize = this.custPager.PageSize;
            var pageIndex = this.custPager.PageIndex;
            // Paging start position, counted from 1: page index 0 gives 1, and page index 2 with a
            // page size of 20 gives 41.
            var startAt = (pageIndex <= 0) ? 1 : (pageIndex * pageSize) + 1;

            // A full query runs on the first load or whenever any filter differs from the last
            // request; the stored StartDate and EndDate are compared after ToDate. When the
            // filters are unchanged on a postback, the pager's Reset flag decides.
            var setReset = true;
            if (this.ViewState["Company"].ToString() == company &&
                this.ViewState["CostCentre"].ToString() == costCentre &&
                this.ViewState["EventCode"].ToString() == eventCode &&
                this.ViewState["Shift"].ToString() == shift &&
                this.ViewState["StartDate"].ToDate() == startDate &&
                this.ViewState["EndDate"].ToDate() == endDate &&
                this.ViewState["Status"].ToString() == status)
            {
                if (this.IsPostBack)
                {
                    setReset = this.custPager.Reset;
                }
            }

            // The full result goes to SetPager, and rows past the page size are then removed, so
            // only the first page is bound. For example, 45 rows with a page size of 20 keep rows
            // 0 to 19. PageSize is read again after SetPager so that the trimming uses the pager's
            // current size.
            if (setReset)
            {
                table = manager.Get(this.Credential.Role, RequestKeys["trans"], condition);
                this.custPager.Reset = true;
                this.custPager.SetPager(table);
                pageSize = this.custPager.PageSize;

                while (table.Rows.Count > pageSize) table.Rows.RemoveAt(pageSize);
            }
            else
            {
                // When only the page changed, the query fetches just that page, using StartAt and
                // Top.
                condition.StartAt = startAt;
                condition.Top = pageSize;
                table = manager.Get(this.Credential.Role, RequestKeys["trans"], condition);
            }

            // Stored now, so the next request can tell whether the filters changed.
            this.ViewState["Company"] = company;
            this.ViewState["CostCentre"] = costCentre;
            this.ViewState["EventCode"] = eventCode;
            this.ViewState["Shift"] = shift;
            this.ViewState["StartDate"] = startDate;
            this.ViewState["EndDate"] = endDate;
            this.ViewState["Status"] = status;

            // Columns are built after the query so the optional EMP_NAME, EMP_ALIAS and
            // MOBILE_PHONE columns can be checked against this result.
            this.InitGrid(table, gvView, "CL_TRANS");

            // Blank IDs are skipped and repeated IDs are kept once. int.Parse throws on an ID that
            // is not numeric.
            this.Ids = new List<int>();
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    if (string.IsNullOrEmpty(row["ID"].ToTrim())) continue;
                    var id = int.Parse(row["ID"].ToTrim());
                    if (Ids.Contains(id))
                    {
                        continue;
                    }
                    this.Ids.Add(id);
                }
            }

            var isRoute = false;
            // The route is fetched only when the layout of any table has a route, actual-route or
            // status-text field, and only when there are IDs to ask about.
            if (this.Layout.Rows.Count > 0)
            {
                var rows = this.Layout.Select("FIELD_NAME = '$ROUTE' OR FIELD_NAME = '$ACTUAL_ROUTE' OR FIELD_NAME = '$STATUS_TEXT'");
                if (rows.Any()) isRoute = true;
            }
            if (isRoute)
            {
                var routeItem = new global::Lorrerex.Solution.Shared.Managers.Approval.RouteItem()
                {
                    Module = "CasualLabour",
                    FlowType = "casualLabour",
                    Role = this.Credential.Role,
                    TransIds = this.Ids
                };
                if (this.Ids.Any())
                {
                    this.Route = this.CasualLabourRouteManager.GetRoute(routeItem);
                }
            }

            // Loads employees with the current time as the termination-date criterion.
            // Dictionary.Add throws if two rows share a trimmed EMP_NO.
            var manager1 = new global::Lorrerex.Solution.CasualLabour.Handlers.EmpHandler(this.Credential);
            var param = new EmpParam { Query = { TerminationDate = DateTime.Now } };
            var table1 = manager1.Get(param);
            this.Emps = new Dictionary<string, Emp>();
            if (table1 != null && table1.Rows.Count > 0)
            {
                foreach (DataRow row in table1.Rows)
                {
                    var emp = new Emp() { EmpName = row["EMP_NAME"].ToString().Trim(), EmpAlias = row["EMP_ALIAS"].ToString().Trim() };
                    this.Emps.Add(row["EMP_NO"].ToString().Trim(), emp);
                }
            }

            // Adds display-name columns next to the user-number columns. Each name uses the alias
            // if it is set, else the name, else the raw number. Numbers not found in Emps leave
            // the cell empty.
            if (table.Columns.Contains("SUBMITTED_BY")) table.Columns.Add("SUBMITTED_BY_NAME");
            if (table.Columns.Contains("MODIFIED_BY")) table.Columns.Add("MODIFIED_BY_NAME");
            if (table.Columns.Contains("SUBMITTED_BY") || table.Columns.Contains("MODIFIED_BY"))
            {
                foreach (DataRow row in table.Rows)
                {
                    if (table.Columns.Contains("SUBMITTED_BY"))
                    {
                        var key = row["SUBMITTED_BY"].ToTrim();
                        if (this.Emps.ContainsKey(key)) row["SUBMITTED_BY_NAME"] = !string.IsNullOrEmpty(this.Emps[key].EmpAlias) ? this.Emps[key].EmpAlias :
                                                                                   !string.IsNullOrEmpty(this.Emps[key].EmpName) ? this.Emps[key].EmpName : key;
                    }

                    if (table.Columns.Contains("MODIFIED_BY"))
                    {
                        var key = row["MODIFIED_BY"].ToTrim();
                        if (this.Emps.ContainsKey(key)) row["MODIFIED_BY_NAME"] = !string.IsNullOrEmpty(this.Emps[key].EmpAlias) ? this.Emps[key].EmpAlias :
                                                                                   !string.IsNullOrEmpty(this.Emps[key].EmpName) ? this.Emps[key].EmpName : key;
                    }
                }
            }
            gvView.DataSource = table;
            gvView.DataBind();
        }

        /// <summary>
        /// Fills each data row column by column, by field name, using the same normalised names
        /// that InitGrid gave the controls. A missing checkbox or label stops the loop for the rest
        /// of that row, while a missing delete link skips only that column.
        /// </summary>
        private void GridViewRowBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            var transId = ((DataRowView)e.Row.DataItem).Row["ID"].ToTrim();
            foreach (var o in this.gvView.Columns)
            {
                var field = this.GetField(o);
                switch (field)
                {
                    case "CHECKBOX":
                        {
                            var chk = (CheckBox)e.Row.FindControl(field);
                            if (chk == null) return;
                            // In view mode the checkbox is enabled only where GetSupSubmit allows
                            // it, so supervisors cannot tick rows outside their submit cost
                            // centres.
                            chk.Enabled = this.GetSupSubmit(e);
                            break;
                        }
                    case "DELETE":
                        {
                            var lnk = (LinkButton)e.Row.FindControl(field);
                            if (lnk == null) break;

                            // Only "hr" gets a working trash link, which carries the "DELETE"
                            // command and the row ID for gvView_RowCommand and asks for
                            // confirmation first. For other roles it is hidden.
                            if (this.Credential.Role == "hr")
                            {
                                lnk.Text = "";
                                lnk.CssClass = "btn-icon";

                                var imgTrash = new HtmlGenericControl() { InnerHtml = this.GetDeleteControl() };
                                lnk.Controls.Add(imgTrash);

                                lnk.CommandName = field;
                                lnk.CommandArgument = transId;
                                lnk.OnClientClick = "return confirm('Proceed to delete record(s)?');";
                            }
                            else
                            {
                                lnk.Visible = false;
                            }
                            break;
                        }
                    case "ROUTE":
                    case "ACTUAL_ROUTE":
                    case "STATUS_TEXT":
                        this.GetRoute(e, field, "casualLabour", this.Route);
                        break;
                    case "EVENT_SHIFT":
                        this.GetShift(e, field);
                        break;
                    // The rate-detail dropdown is given the ID "ddl_" + field, the same ID
                    // GetCasualLabourItems looks for. It is filled from the row's RATE_CODE with
                    // the current value preselected.
                    case "RATE_DTL_CODE":
                        var ddl = new DropDownList() { ID = "ddl_" + field };
                        this.FillDdlRateDetails(ddl, this.GetText(e, "RATE_CODE"), this.GetText(e, field));
                        var ph = e.Row.FindControl(field);
                        ph.Controls.Add(ddl);
                        break;
                    default:
                        // Placeholder cells get editable or read-only controls from GetControls.
                        // Any other cell is expected to hold a Label showing the row's text.
                        var o1 = e.Row.FindControl(field);
                        if (o1 != null && o1 is PlaceHolder)
                        {
                            this.GetControls(e, field);
                        }
                        else
                        {
                            var lblCondition = (Label)e.Row.FindControl(field);
                            if (lblCondition == null) return;
                            lblCondition.Text = this.GetText(e, field);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the trash-icon HTML, with the path built from the solution name. It is virtual
        /// so a derived page can supply different markup.
        /// </summary>
        public virtual string GetDeleteControl()
        {
            return "<img src=\'/" + Lorrerex.Misc.Utils.PathUtil.GetSolutionName() + "/Images/trash.gif\' />";
        }

        /// <summary>
        /// Collects the key of each ticked row from DataKeys, so the grid's DataKeyNames must
        /// include key. It prompts when none is ticked, but still returns the empty list.
        /// </summary>
        private IEnumerable<string> GetSelectedId(GridView gv, string key = "ID")
        {
            var ids = new List<string>();
            foreach (GridViewRow row in gv.Rows)
            {
                var chk = (CheckBox)row.FindControl("CHECKBOX");
                if (chk != null)
                {
                    if (chk.Checked) ids.Add(gv.DataKeys[row.RowIndex].Values[key].ToTrim());
                }
            }

            if (ids.Count == 0)
                MsgBox.Prompt(this, Lorrerex.Shared.Resource.Messages.Alert.SelectAtLeastOne);

            return ids;
        }

        /// <summary>
        /// Builds one item per ticked row. Each item is read fresh with Retrieve and then overlaid
        /// with the values typed into that row's "txt_" and "ddl_" controls. Only layout fields of
        /// CL_TRANS with a non-empty EDITABLE are read. Read-only cells hold "lbl_" labels, so they
        /// add nothing.
        /// </summary>
        private List<CasualLabourItem> GetCasualLabourItems()
        {
            var layout = new DataView(this.Layout) { Sort = "SORT_NO", RowFilter = "TABLE_NAME='CL_TRANS' AND EDITABLE<>''" };
            var layoutTable = layout.ToTable();
            var manager = new CasualLabour.Managers.CasualLabourManager(this.Credential);

            var items = new List<CasualLabourItem>();

            // With no editable layout field the method returns an empty list, even when rows are
            // ticked.
            if (layoutTable.Rows.Count > 0)
            {
                foreach (GridViewRow row in this.gvView.Rows)
                {
                    var chk = (CheckBox)row.FindControl("CHECKBOX");
                    if (chk != null && chk.Checked)
                    {
                        var fields = new Dictionary<string, object>();
                        var transId = this.gvView.DataKeys[row.RowIndex].Values["ID"].ToTrim();

                        foreach (DataRow dr2 in layoutTable.Rows)
                        {
                            // Same name normalisation as InitGrid, so the placeholder is found by
                            // the ID it was created with.
                            var field = dr2["FIELD_NAME"].ToTrim().Replace("$", "");
                            if (field.Contains(".")) field = field.Split('.')[1].ToTrim();
                            var ph = (PlaceHolder)row.FindControl(field);
                            if (ph != null)
                            {
                                var o1 = ph.FindControl("txt_" + field);
                                if (o1 != null) fields.Add(field, ((TextBox)o1).Text);

                                var o2 = ph.FindControl("ddl_" + field);
                                if (o2 != null)
                                {
                                    // A blank selection is skipped, so the stored value for that
                                    // field is left as it was.
                                    if (((DropDownList)o2).SelectedIndex > 0)
                                        fields.Add(field, ((DropDownList)o2).SelectedValue);
                                }
                            }
                        }

                        var item = manager.Retrieve(transId.ToInt());
                        item.CasualLabour.SetValue(fields);
                        items.Add(item);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Gets events with Status "A", joined to their CL_EVENT_DTL rows by LINK_ID, within the
        /// picker dates when both are filled. Supervisors are limited to the cost centres in their
        /// "casualLabour" role profile when that profile is non-empty.
        /// </summary>
        private DataTable GetEvent()
        {
            var query = new EventParam() { Query = { Status = "A" } };
            query.Child = new Solution.Shared.Items.ChildItem()
            {
                TableName = "CL_EVENT_DTL",
                ParentField = "ID",
                ChildField = "LINK_ID"
            };
            if (!string.IsNullOrEmpty(dpStartDate.Text.Trim()) && !string.IsNullOrEmpty(dpEndDate.Text.Trim()))
                query.Query.WithinStartEndDate = new Tuple<DateTime?, DateTime?>(dpStartDate.Text.ToDate(), dpEndDate.Text.ToDate());

            if (SignInToken.Role == "sup")
            {
                var costCentres = this.CasualLabourToken.Role.GetRoleProfileCode("sup", "casualLabour");
                if (!string.IsNullOrEmpty(costCentres))
                    query.Query.InCostCentre = costCentres.Split(',').ToList();
            }

            var handler = new CasualLabour.Handlers.EventHandler(this.Credential);
            return handler.Get(query);
        }

        /// <summary>
        /// Same query as GetEvent, except that supervisors are limited by their "event" role
        /// profile. It feeds the assign-shift list.
        /// </summary>
        private DataTable GetEvent2()
        {
            var query = new EventParam() { Query = { Status = "A" } };
            query.Child = new Solution.Shared.Items.ChildItem()
            {
                TableName = "CL_EVENT_DTL",
                ParentField = "ID",
                ChildField = "LINK_ID"
            };
            if (!string.IsNullOrEmpty(dpStartDate.Text.Trim()) && !string.IsNullOrEmpty(dpEndDate.Text.Trim()))
                query.Query.WithinStartEndDate = new Tuple<DateTime?, DateTime?>(dpStartDate.Text.ToDate(), dpEndDate.Text.ToDate());

            if (SignInToken.Role == "sup")
            {
                var costCentres = this.CasualLabourToken.Role.GetRoleProfileCode("sup", "event");
                if (!string.IsNullOrEmpty(costCentres))
                    query.Query.InCostCentre = costCentres.Split(',').ToList();
            }

            var handler = new CasualLabour.Handlers.EventHandler(this.Credential);
            return handler.Get(query);
        }

        /// <summary>
        /// Labels the row's event and shift from the cached Event table, e.g. EVENT_CODE "EV01"
        /// with times "08:00" and "17:00" gives "EV01 [08:00-17:00]". When the pair is not in the
        /// current date range's events, the label stays blank.
        /// </summary>
        private void GetShift(GridViewRowEventArgs e, string field)
        {
            var lblCondition = (Label)e.Row.FindControl(field);
            if (lblCondition == null) return;

            var eventId = ((DataRowView)e.Row.DataItem).Row["EVENT_ID"].ToInt();
            var shiftId = ((DataRowView)e.Row.DataItem).Row["SHIFT_ID"].ToInt();
            var rows = Event.Select("ID=" + eventId + " and SHIFT_ID=" + shiftId);
            if (rows.Any())
                lblCondition.Text = rows[0]["EVENT_CODE"].ToTrim() + " [" + rows[0]["SHIFT_START_TIME"].ToTrim() + "-" +
                                    rows[0]["SHIFT_END_TIME"].ToTrim() + "]";
        }

        /// <summary>
        /// Chooses the cell's control. The layout row whose FIELD_NAME is the field, "$" plus the
        /// field, or ends in "." plus the field, gives the category, edit type and width, with
        /// defaults of 100 and no input type when there is no match. A "ddl" without a category
        /// falls back to a text box.
        /// </summary>
        private void GetControls(GridViewRowEventArgs e, string field)
        {
            var status = ((DataRowView)e.Row.DataItem).Row["STATUS"].ToTrim();
            var ph = (PlaceHolder)e.Row.FindControl(field);

            var category = "";
            var editType = "";
            var width = 100;
            var textType = CustomTextBox.TextBoxType.None;

            var dv = new DataView(this.Layout) { Sort = "SORT_NO", RowFilter = "FIELD_NAME='" + field + "' OR FIELD_NAME='$" + field + "' OR FIELD_NAME LIKE '%." + field + "'" };
            if (dv.Count > 0)
            {
                category = dv[0]["CATEGORY"].ToTrim();
                editType = dv[0]["EDITABLE"].ToTrim();
                width = dv[0]["WIDTH"].ToInt();

                if (editType.EndsWith("txt_time"))
                    textType = CustomTextBox.TextBoxType.Time;
                else if (editType.EndsWith("txt_numeric"))
                    textType = CustomTextBox.TextBoxType.Numeric;
                else if (editType.EndsWith("txt_alphanumeric"))
                    textType = CustomTextBox.TextBoxType.AlphaNumeric;
                else if (editType.EndsWith("txt_currency"))
                    textType = CustomTextBox.TextBoxType.Currency;
            }
            if (editType == "ddl" && string.IsNullOrEmpty(category)) editType = "txt";

            // Read-only cases: status "A" for the "emp", "entry" and "sup" roles; a supervisor
            // whose edit group lacks the row's cost centre; and every "viewer". For example, "hr"
            // on a status-"A" row still gets an editable control, because GetSupEdit returns true
            // for non-supervisors.
            var ok = false;
            if (status == "A")
            {
                switch (base.SignInToken.Role)
                {
                    case "emp":
                    case "entry":
                    case "sup":
                        ok = true;
                        break;
                }
            }
            if (!ok) ok = !GetSupEdit(e);
            if (base.SignInToken.Role == "viewer") ok = true;

            if (ok)
            {
                var text = this.GetText(e, field);
                // A read-only dropdown field shows the code's description instead of the stored
                // code when a match exists.
                if (editType == "ddl")
                {
                    var query = new CodeParam() { Field = CodeParam.Fields.Description };
                    query.Query.Category = category;
                    var codes = new CasualLabour.Handlers.CodeHandler(this.Credential).GetEntities(query);
                    var codeEntities = codes.Where(c => c.Code == text).ToList();
                    if (codeEntities.Any()) text = codeEntities.First().Description;
                }

                var lbl = new Label() { ID = "lbl_" + field, Text = text };
                ph.Controls.Add(lbl);

            }
            else if (editType.StartsWith("txt"))
            {
                var txt = new CustomTextBox() { ID = "txt_" + field, InputType = textType, Text = GetText(e, field), Width = width };
                ph.Controls.Add(txt);
            }
            else if (editType == "ddl")
            {
                // The editable dropdown lists the category's codes, ordered by table and
                // description, after a blank item. The stored value is preselected when it is in
                // the list.
                var ddl = new DropDownList() { ID = "ddl_" + field, Width = width };
                var query = new CodeParam() { Field = CodeParam.Fields.Code | CodeParam.Fields.Description, OrderBy = CodeParam.OrderBys.Table | CodeParam.OrderBys.Description };
                query.Query.Category = category;
                var codes = new CasualLabour.Handlers.CodeHandler(this.Credential).GetEntities(query);

                ddl.Items.Add("");
                foreach (var code in codes)
                {
                    var li = new ListItem() { Value = code.Code, Text = code.Description };
                    ddl.Items.Add(li);
                }

                var v = this.GetText(e, field);
                if (ddl.Items.FindByValue(v) != null)
                    ddl.Items.FindByValue(v).Selected = true;

                ph.Controls.Add(ddl);
            }
        }

        /// <summary>
        /// Approve mode enables every checkbox. In view mode, a supervisor with a non-empty
        /// SupSubmitCasualLabour setting may tick only rows whose cost centre is in SupSubmitGroup;
        /// every other case is allowed.
        /// </summary>
        protected bool GetSupSubmit(GridViewRowEventArgs e)
        {
            if (RequestKeys["trans"] == "Approve") return true;

            var costCentre = ((DataRowView)e.Row.DataItem).Row["COST_CENTRE_CODE"].ToTrim();
            if (this.SignInToken.Role == "sup" &&
                !string.IsNullOrEmpty(this.CasualLabourToken.SupSubmitCasualLabour))
            {
                if (this.SupSubmitGroup.Contain(costCentre) == false) return false;
            }

            return true;
        }

        /// <summary>
        /// True unless the user is a supervisor with a non-empty SupEditCasualLabour setting and
        /// the row's cost centre is not in SupEditGroup. GetControls treats false as read-only.
        /// </summary>
        protected bool GetSupEdit(GridViewRowEventArgs e)
        {
            var costCentre = ((DataRowView)e.Row.DataItem).Row["COST_CENTRE_CODE"].ToTrim();
            if (this.SignInToken.Role == "sup" &&
                !string.IsNullOrEmpty(this.CasualLabourToken.SupEditCasualLabour))
            {
                if (this.SupEditGroup.Contain(costCentre) == false) return false;
            }

            return true;
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            GenerateReport();
        }

        /// <summary>
        /// Picks the first report row whose VALUE is "CasualLabour2" from the list returned for an
        /// empty module list, and generates it as a PDF for the signed-in login. When no such row
        /// exists, it only prompts.
        /// </summary>
        protected void GenerateReport()
        {
            var manager = new Solution.Shared.Reports.BaseReportManager(this.Credential, CasualLabourToken);
            var moduleList = new List<string>();
            var reports = manager.GetReports(moduleList);
            string reportId = "";

            foreach (DataRow row in reports.Rows)
            {
                if (row["VALUE"].ToTrim() == "CasualLabour2")
                {
                    reportId = row["ID"].ToTrim();
                    break;
                }
            }

            if (!string.IsNullOrEmpty(reportId))
            {
                // The report date range is taken from the date pickers.
                var id = reportId.ToInt(); // Get ReportId
                var reportParam = new Solution.CasualLabour.Reports.ReportParam()
                {
                    ReportId = id,
                    UserId = SignInToken.LoginId,
                    StartDate = this.dpStartDate.Text.ToDate(),
                    EndDate = this.dpEndDate.Text.ToDate(),
                    ReportFormat = Lorrerex.Shared.Resource.ReportFormat.Pdf,
                };

                var provider = new Solution.CasualLabour.Web.Base.Reports.WebReportProvider{Credential = this.Credential,  Token = this.CasualLabourToken};
                provider.Generate(reportParam);
            }
            else
            {
                MsgBox.Prompt(this, "Report is not setup.");
            }
        }
        #endregion


        #region Param

        /// <summary>
        /// Name and alias of one employee, used to resolve the submitted-by and modified-by display
        /// names.
        /// </summary>
        [Serializable]
        public class Emp
        {
            public string EmpName { get; set; }

            public string EmpAlias { get; set; }

        }

        #endregion

    }
}
