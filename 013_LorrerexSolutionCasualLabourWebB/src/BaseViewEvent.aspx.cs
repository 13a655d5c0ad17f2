/*
 * Lists casual-labour event records in a paged grid, filtered by company and cost-centre grouping,
 * event name, date range and status. From the grid a user can open, edit, delete, submit, approve
 * or reject records. Page_Init configures the grouping filter. On the first load, InitControls,
 * CreateLayout, FillDdlStatus and ReInitControls prepare the filters and buttons, and BindData
 * then runs on every request. BindData compares the current filter with a ViewState snapshot to
 * choose between a full reload and a single-page fetch, rebuilds the columns from the layout
 * table, and loads route and employee-name data before binding. GridViewRowBound sets the command
 * name and row ID that gvView_RowCommand reads back. A "trans" request key of "Approve" switches
 * the page into approval mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.CasualLabour.Interfaces;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Managers.Approval;
using Lorrerex.Solution.CasualLabour.Web.Base.Core;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using ModuleNames = Lorrerex.Solution.Shared.Resource.Modules;

namespace Lorrerex.Solution.CasualLabour.Web.Base
{
    [Role(AccessRights.Hr + "," + AccessRights.Entry + "," + AccessRights.Supervisor)]
    public class BaseViewEvent : BasePage
    {
        #region Property

        protected ScriptManager ScriptManager1;
        protected BaseDataFilter ddlGrouping;
        protected Label lblDate;
        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected Label lblEventName;
        protected TextBox txtEventName;
        /// <summary>
        /// Container for the status filter. InitControls hides it in approval mode.
        /// </summary>
        protected HtmlContainerControl trStatus;
        protected DropDownList ddlStatus;
        protected Button btnQuery;
        protected BaseCustomGridView gvView;
        protected BaseCustomPager custPager;
        protected Button btnApply;
        protected Button btnSubmit;
        protected Button btnApprove;
        protected Button btnReject;
        /// <summary>
        /// Remark label and box, shown in approval mode and for HR. The text is trimmed and passed
        /// as the approve or reject reason.
        /// </summary>
        protected Label lblSupRemark;
        protected TextBox txtSupRemark;

        /// <summary>
        /// Loaded at most once per page instance and cached in _layout. The same rows drive both
        /// the column build in InitGrid and the route-field check in BindData. The cache is not
        /// kept in ViewState, so every request queries it again.
        /// </summary>
        private DataTable Layout => _layout = _layout ?? new LayoutHandler(Credential).GetByLanguage(new LayoutParam
        {
            Query =
            {
                Module = ModuleNames.CasualLabour,
                Type = "Event"
            }
        });

        private Managers.Approval.RouteManager _eventRouteManager;

        /// <summary>
        /// Filled by BindData only when the layout uses a route field and the current page has at
        /// least one ID. GridViewRowBound passes it to GetRoute for the route columns.
        /// </summary>
        private DataTable Route { get; set; }

        /// <summary>
        /// Keyed by the trimmed employee number. Rebuilt on every BindData call and used to turn
        /// SUBMITTED_BY and MODIFIED_BY numbers into display names.
        /// </summary>
        private Dictionary<string, Emp> Emps { get; set; }

        /// <summary>
        /// Distinct, non-empty record IDs from the rows being bound. These are the transaction IDs
        /// sent to the route lookup.
        /// </summary>
        private List<int> Ids { get; set; }

        private DataTable _layout;

        /// <summary>
        /// Created lazily on first use and reused for the rest of the request.
        /// </summary>
        private Managers.Approval.RouteManager EventRouteManager => _eventRouteManager = _eventRouteManager ?? new Managers.Approval.RouteManager(Credential);

        /// <summary>
        /// Name and alias for one employee. When the alias is not empty it is preferred over the
        /// name for display.
        /// </summary>
        [Serializable]
        public class Emp
        {
            public string EmpName { get; set; }
            public string EmpAlias { get; set; }
        }

        #endregion Property

        #region Event

        /// <summary>
        /// Runs before Page_Load, so the grouping control already has its token, flow type and
        /// grouping settings when its values are read or restored. The bind mode is overridden only
        /// when the token's CoMode is not empty; otherwise the control keeps its own default.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = CasualLabourToken;
            ddlGrouping.FlowType = "event";
            ddlGrouping.MapFieldGroupingSetting = GetGrouping();

            if (!string.IsNullOrEmpty(CasualLabourToken.CoMode))
                ddlGrouping.GroupingBindMode = CasualLabourToken.CoMode;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var s = DateTime.Now;

            if (!Page.IsPostBack)
            {
                // Must run before BindData: it seeds the six ViewState filter keys that BindData
                // calls ToString on. It also decides which action buttons are visible for the role
                // and mode.
                InitControls();
                s = DateTime.Now;

                CreateLayout();
                s = DateTime.Now;

                // Runs before ReInitControls, because ReInitControls selects a restored status
                // only when that value already exists in the list.
                FillDdlStatus();
                s = DateTime.Now;

                ReInitControls();
                s = DateTime.Now;
            }
            else
            {
                // A postback raised by the start date picker copies its value into the end date,
                // so picking a start date gives a one-day range. A postback from the end date
                // picker leaves both values as posted.
                if (Request.Form["__EVENTTARGET"] == dpStartDate.UniqueID || Request.Form["__EVENTTARGET"] == dpEndDate.UniqueID)
                {
                    if (Request.Form["__EVENTTARGET"] == dpStartDate.UniqueID)
                        dpEndDate.Text = dpStartDate.Text;
                }
            }

            // Runs on every request. The button handlers then call BindData again after their
            // action, so the grid shows the changed records.
            BindData();
        }

        /// <summary>
        /// VIEW and EDIT both leave the page for InputEvent.aspx. DELETE removes the record in
        /// place and rebinds.
        /// </summary>
        protected void gvView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            //Query String Of Title & Date
            if (e.CommandName == "VIEW" || e.CommandName == "EDIT")
            {
                var argument = e.CommandArgument;
                // In approval mode the target page always receives "Approve". Otherwise it
                // receives the command name passed through UppercaseFirst.
                var trans = RequestKeys["trans"] == "Approve" ? RequestKeys["trans"] : e.CommandName.UppercaseFirst();

                string inCompany = "";
                string inCostCentre = "";
                // Several selected values are joined with commas. A null Values entry is skipped
                // and leaves its string empty, and keys other than COM and CST are ignored.
                foreach (MapFieldItem mapFieldItem in ddlGrouping.MapFieldGrouping)
                {
                    if (mapFieldItem.Values == null)
                        continue;
                    switch (mapFieldItem.Key)
                    {
                        case "COM":
                            inCompany = string.Join(",", mapFieldItem.Values);
                            break;

                        case "CST":
                            inCostCentre = string.Join(",", mapFieldItem.Values);
                            break;
                    }
                }

                string eventName = txtEventName.Text;
                var status = ddlStatus.SelectedValue;
                string startDate = dpStartDate.Text;
                string endDate = dpEndDate.Text;

                // Pipe-separated key=value pairs that ReInitControls parses back after a return to
                // this page. Example:
                // "inCompany=C1,C2|inCostCentre=|eventName=Fair|status=P|startDate=…|endDate=…".
                var trn = String.Format("inCompany={0}|inCostCentre={1}|eventName={2}|status={3}|startDate={4}|endDate={5}", inCompany, inCostCentre, eventName, status, startDate, endDate);


                var dynamicQueryString = String.Format("id={0}&trans={1}&filter={2}", argument, trans, trn);
                // The whole query string, including the nested filter, is AES-encrypted before it
                // is put in the URL.
                dynamicQueryString = EncryptUtil.AesEncrypt(dynamicQueryString);

                var navigateUrl = string.Format("InputEvent.aspx?{0}", dynamicQueryString);

                // Response.Redirect with a single argument ends the response, so the DELETE branch
                // below is not reached for these commands.
                Response.Redirect(navigateUrl);
            }

            if (e.CommandName == "DELETE")
            {
                var argument = e.CommandArgument;

                // The command argument is the row ID set in GridViewRowBound. On failure the
                // manager's message is shown and the grid is not rebound.
                var result = new EventManager(Credential).Delete(argument.ToInt());
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }

                BindData();
                MsgBox.Prompt(this, "Record has been deleted.");
            }
        }

        protected void gvView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Shared row formatter. It sets icons, commands, visibility and cell text for each
            // data row.
            GridViewRowBound(sender, e);
        }

        /// <summary>
        /// Left empty but still needed. A link whose command name is DELETE also makes GridView
        /// raise RowDeleting, and GridView throws when that event has no handler and no data source
        /// control is bound.
        /// </summary>
        protected void gvView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();

        }

        protected void btnApply_Click(object sender, EventArgs e)
        {
            // Opens the input page with no query string, so no record ID is passed.
            Response.Redirect("InputEvent.aspx");
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // The manager is resolved through LoadDll on the casual-labour token and cast to
            // IEventManager. Submit therefore runs on whatever implementation the token loads, not
            // directly on EventManager.
            var manager = (IEventManager)((BaseHandler)new EventManager(Credential)).LoadDll(CasualLabourToken);
            var ids = GetSelectedId(gvView);
            // Stops at the first failure. Records submitted before it stay submitted, and the grid
            // is not rebound in that case.
            foreach (var id in ids)
            {
                var result = manager.Submit(id.ToInt());
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            BindData();
            MsgBox.Prompt(this, "Record has been submitted.");

        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Same pattern as submit: each checked row is deleted in turn, and the first failure
            // stops the loop with its message.
            var ids = GetSelectedId(gvView);
            foreach (var id in ids)
            {
                var result = new EventManager(Credential).Delete(id.ToInt());
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            BindData();
            MsgBox.Prompt(this, "Record has been withdrawn.");

        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            // The remark is optional for approval, unlike rejection.
            var remark = txtSupRemark.Text.ToTrim();
            var ids = GetSelectedId(gvView);
            foreach (var id in ids)
            {
                var result = new EventManager(Credential).Approve(id.ToInt(), remark);
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            BindData();
            MsgBox.Prompt(this, "Record has been approved.");

        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            var remark = txtSupRemark.Text.ToTrim();

            // Rejection needs a reason. The check runs before any selection is read, so nothing is
            // rejected without one.
            if (string.IsNullOrEmpty(remark))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Reason"));
                return;
            }

            var ids = GetSelectedId(gvView);
            foreach (var id in ids)
            {
                var result = new EventManager(Credential).Reject(id.ToInt(), remark);
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }

            BindData();
            MsgBox.Prompt(this, "Record has been rejected.");

        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }


        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            // The pager's page size is taken from the event before rebinding, so BindData computes
            // StartAt and Top from the new size.
            custPager.PageSize = e.CurrentPageSize;
            BindData();
        }

        #endregion Event

        #region Method

        protected void FillDdlStatus()
        {
            // The list is cleared first, so repeated calls do not duplicate items. Each item shows
            // the status description and carries its code as the value.
            var statuses = ((Shared.Managers.CodeManager)new Managers.CodeManager(Credential)).GetStatus();
            ddlStatus.Items.Clear();
            foreach (var status in statuses)
            {
                var listItem = new ListItem(status.Description, status.Code);
                ddlStatus.Items.Add(listItem);
            }
        }

        private void BindData()
        {
            // The title is set on every request because BindData runs on postbacks as well.
            if (RequestKeys["trans"] == "Approve")
            {
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = "Approve Event";
            }
            else
            {
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = "View Event";
            }

            // The query carries the current filter. StartAt and Top are added only when a single
            // page is fetched.
            QueryItem query = new QueryItem
            {
                MapFieldGrouping = ddlGrouping.MapFieldGrouping,
                EventTitle = txtEventName.Text,
                StartDate = dpStartDate.Text.ToDate(),
                EndDate = dpEndDate.Text.ToDate(),
                Status = ddlStatus.SelectedValue
            };

            //Data Source
            var eventManager = new EventManager(Credential);
            DataTable dt;

            //Paging As CUSTOM
            string inCompany = "";
            string inCostCentre = "";
            foreach (MapFieldItem mapFieldItem in ddlGrouping.MapFieldGrouping)
            {
                if (mapFieldItem.Values == null)
                    continue;
                switch (mapFieldItem.Key)
                {
                    case "COM":
                        inCompany = string.Join(",", mapFieldItem.Values);
                        break;

                    case "CST":
                        inCostCentre = string.Join(",", mapFieldItem.Values);
                        break;
                }
            }

            string eventName = txtEventName.Text;
            DateTime? startDate = dpStartDate.Text.ToDate();
            DateTime? endDate = dpEndDate.Text.ToDate();
            var status = ddlStatus.SelectedValue;

            int toTop = custPager.PageSize;
            int index = custPager.PageIndex;
            // One-based row number of the first record on the current page. Example: PageSize 20
            // and PageIndex 2 give 2×20+1 = 41. PageIndex 0 gives 1.
            int startAt = index <= 0 ? 1 : (index * toTop) + 1;

            // A full reload is the default. When every filter value matches the snapshot from the
            // last bind, a postback defers to the pager's Reset flag instead, and the first load
            // still reloads in full.
            bool blnReset = true;
            // These ViewState keys must already exist, which InitControls guarantees on the first
            // load. The dates are compared as parsed DateTime values, not as text.
            if (this.ViewState["Company"].ToString() == inCompany
                && this.ViewState["CostCentre"].ToString() == inCostCentre
                && this.ViewState["Event"].ToString() == eventName
                && this.ViewState["StartDate"].ToDate() == startDate
                && this.ViewState["EndDate"].ToDate() == endDate
                && this.ViewState["Status"].ToString() == status
                )
            {
                if (!IsPostBack)
                { }
                else
                    blnReset = custPager.Reset;
            }


            if (blnReset)
            {
                // Full fetch with no StartAt or Top. The complete result is handed to SetPager,
                // then rows past the page size are removed, so only the first page is bound.
                // Example: 45 rows with PageSize 20 leaves rows 0–19.
                dt = eventManager.Get(Credential.Role, RequestKeys["trans"], query);

                custPager.Reset = true;
                custPager.SetPager(dt);

                toTop = custPager.PageSize;
                while (dt.Rows.Count > toTop)
                    dt.Rows.RemoveAt(toTop);
            }
            else
            {
                query.StartAt = startAt;
                query.Top = toTop;
                // Fetches only the requested window, starting at row startAt and taking PageSize
                // rows.
                dt = eventManager.Get(Credential.Role, RequestKeys["trans"], query);
            }

            // Snapshot of the filter just used. The next BindData compares against it to detect a
            // changed filter.
            ViewState["Company"] = inCompany;
            ViewState["CostCentre"] = inCostCentre;
            ViewState["Event"] = eventName;
            ViewState["StartDate"] = startDate;
            ViewState["EndDate"] = endDate;
            ViewState["Status"] = status;

            // Columns are rebuilt from the layout on every bind, before DataBind creates the rows.
            InitGrid(dt, gvView, "CL_TRANS");

            Ids = new List<int>();
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Empty IDs are skipped and duplicate IDs are added once. Non-empty IDs must
                    // parse as integers for int.Parse.
                    if (string.IsNullOrEmpty(row["ID"].ToTrim()))
                    {
                        continue;
                    }
                    int eventHis = int.Parse(row["ID"].ToTrim());  
                    if (Ids.Contains(eventHis))
                    {
                        continue;
                    }
                    Ids.Add(eventHis);
                }
            }

            var isRouteUsed = false;
            if (Layout.Rows.Count > 0)
            {
                // Layout field names carry a leading "$" for route fields, which InitGrid strips.
                // A match on ROUTE, ACTUAL_ROUTE or STATUS_TEXT means the grid shows route data.
                var routes = Layout.Select("FIELD_NAME = '$" + BaseApprovalBizRefUtil.Route.ROUTE + "' OR " +
                                           "FIELD_NAME = '$" + BaseApprovalBizRefUtil.Route.ACTUAL_ROUTE + "'" + " OR " +
                                           "FIELD_NAME = '$" + BaseApprovalBizRefUtil.Route.STATUS_TEXT + "'");
                if (routes.Any()) isRouteUsed = true;
            }

            if (isRouteUsed)
            {
                var routeItem = new RouteItem
                {
                    Module = ModuleNames.CasualLabour,
                    FlowType = "event",
                    Role = Credential.Role,
                    TransIds = Ids
                };

                // With no IDs the route lookup is skipped, and Route keeps whatever it held
                // before.
                if (Ids.Any())
                    Route = EventRouteManager.GetRoute(routeItem);
            }

            //Show Emp
            var empHandler = new EmpHandler(Credential);
            var empParam = new EmpParam
            {
                Field = EmpParam.Fields.EmpNoWithNameAndAlias,
                Query =
                {
                    TerminationDate = DateTime.Now
                }
            };
            var empTable = empHandler.Get(empParam);
            Emps = new Dictionary<string, Emp>();
            if (empTable != null && empTable.Rows.Count > 0)
            {
                foreach (DataRow row in empTable.Rows)
                {
                    var e = new Emp() { EmpName = row["EMP_NAME"].ToString().Trim(), EmpAlias = row["EMP_ALIAS"].ToString().Trim() };
                    // Keys are trimmed employee numbers. Dictionary.Add throws if the table
                    // returns the same EMP_NO twice.
                    Emps.Add(row["EMP_NO"].ToString().Trim(), e);
                }
            }


            // A name column is added only when its source column exists, so tables without
            // SUBMITTED_BY or MODIFIED_BY are left unchanged.
            if (dt.Columns.Contains("SUBMITTED_BY"))
                dt.Columns.Add("SUBMITTED_BY_NAME");
            if (dt.Columns.Contains("MODIFIED_BY"))
                dt.Columns.Add("MODIFIED_BY_NAME");

            if (dt.Columns.Contains("SUBMITTED_BY") || dt.Columns.Contains("MODIFIED_BY"))
            {
                foreach (DataRow row in dt.Rows)
                {
                    //Submitted By
                    if (dt.Columns.Contains("SUBMITTED_BY"))
                    {
                        var empNo = row["SUBMITTED_BY"].ToTrim();
                        // Falls back from alias to name to the raw number. Example: an empty alias
                        // with the name "Name1" gives "Name1". Numbers not found in Emps leave the
                        // name cell empty.
                        if(Emps.ContainsKey(empNo))
                            row["SUBMITTED_BY_NAME"] = 
                                !string.IsNullOrEmpty(Emps[empNo].EmpAlias) ? Emps[empNo].EmpAlias : !string.IsNullOrEmpty(Emps[empNo].EmpName) ? Emps[empNo].EmpName : empNo;
                    }

                    //Modified By
                    if (dt.Columns.Contains("MODIFIED_BY"))
                    {
                        var empNo = row["MODIFIED_BY"].ToTrim();
                        if (Emps.ContainsKey(empNo))
                            row["MODIFIED_BY_NAME"] =
                                !string.IsNullOrEmpty(Emps[empNo].EmpAlias) ? Emps[empNo].EmpAlias : !string.IsNullOrEmpty(Emps[empNo].EmpName) ? Emps[empNo].EmpName : empNo;
                    }
                }
            }


            gvView.DataSource = dt;
            // DataBind raises RowDataBound for each row, which reads Route and the columns built
            // by InitGrid.
            gvView.DataBind();
        }

        private void InitControls()
        {
            // Empty strings seed the snapshot so BindData's comparison has values to read. The
            // first load reloads in full regardless.
            this.ViewState["Company"] = "";
            this.ViewState["CostCentre"] = "";
            this.ViewState["Event"] = "";
            this.ViewState["StartDate"] = "";
            this.ViewState["EndDate"] = "";
            this.ViewState["Status"] = "";

            // Approval mode shows the remark field and the approve and reject buttons, and hides
            // the status filter. Outside it, the visible buttons depend on the signed-in role.
            if (RequestKeys["trans"] == "Approve")
            {
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = "Approve Event";
                lblSupRemark.Visible = true;
                txtSupRemark.Visible = true;
                btnApprove.Visible = true;
                btnReject.Visible = true;
                trStatus.Visible = false;
            }
            else
            {
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = "View Event";
                switch (Credential.Role)
                {
                    case AccessRights.Supervisor:
                        // Supervisors get the new-event and submit buttons only when
                        // SupCreateEvent is set.
                        if (SupCreateEvent)
                        {
                            btnApply.Visible = true;
                            btnSubmit.Visible = true;
                        }
                        break;
                    case AccessRights.Employee:
                    case AccessRights.Entry:
                    case AccessRights.Admin:
                        btnSubmit.Visible = true;
                        break;
                    // HR can submit and reject from the normal view, so the remark field is shown
                    // for the reject reason.
                    case AccessRights.Hr:
                        btnSubmit.Visible = true;
                        btnReject.Visible = true;
                        lblSupRemark.Visible = true;
                        txtSupRemark.Visible = true;
                        break;
                }
            }

            // Outside approval mode both dates default to today in dd/MM/yyyy. ReInitControls may
            // then overwrite them from a returned filter.
            if (RequestKeys["trans"] != "Approve")
            {
                dpStartDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                dpEndDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }
        }

        private void ReInitControls()
        {
            // Restores the filter carried in the "filter" key built by gvView_RowCommand. Each
            // segment is expected as key=value.
            if (!string.IsNullOrEmpty(RequestKeys["filter"]))
            {
                var filter = RequestKeys["filter"].Split('|');
                foreach (var s in filter)
                {
                    var splitVal = s.Split('=');
                    var key = splitVal[0];
                    var val = splitVal[1];

                    if (key == "inCompany")
                    {
                        // The grouping values are set only when the COM or CST multi-select exists
                        // in the grouping control.
                        if (ddlGrouping.GetMapFieldMultiSelect("COM") != null)
                            ddlGrouping.GetMapFieldMultiSelect("COM").Values = val;
                    }
                    else if (key == "inCostCentre")
                    {
                        if (ddlGrouping.GetMapFieldMultiSelect("CST") != null)
                            ddlGrouping.GetMapFieldMultiSelect("CST").Values = val;
                    }
                    else if (key == "eventName")
                    {
                        txtEventName.Text = val;
                    }
                    else if (key == "status")
                    {
                        if (ddlStatus.Items.FindByValue(val) != null)
                            ddlStatus.SelectedValue = val;
                    }
                    else if (key == "startDate")
                    {
                        dpStartDate.Text = val;
                    }
                    else if (key == "endDate")
                    {
                        dpEndDate.Text = val;
                    }
                }
            }
        }

        private void InitGrid(DataTable table, GridView gv, string tableName)
        {
            #region Manual Build DataGrid

            //Generate Column From Layout Setup.
            gv.Columns.Clear();
            // Only layout rows for the given table name are used, in SORT_NO order, so the column
            // order follows the layout setup.
            var dv = new DataView(Layout)
            {
                Sort = "SORT_NO",
                RowFilter = "TABLE_NAME='" + tableName + "'"
            };

            for (var i = 0; i < dv.Count; i++)
            {
                var visible = dv[i]["VISIBLE"].ToTrim();
                var width = dv[i]["WIDTH"].ToInt();
                var displayName = dv[i]["DISPLAY_NAME"].ToTrim();
                var fieldName = dv[i]["FIELD_NAME"].ToTrim();

                // Strips the route marker "$" and any prefix before a dot. Example:
                // "$T.EVENT_TITLE" becomes "EVENT_TITLE".
                fieldName = fieldName.Replace("$", "");

                if (fieldName.Contains("."))
                {
                    var res = fieldName.Split('.');
                    fieldName = res[1].ToTrim();
                }

                // EMP_NAME and EMP_ALIAS columns are left out when the data table lacks them, so
                // no template binds to a missing column.
                switch (fieldName)
                {
                    case "EMP_NAME":
                        if (!table.Columns.Contains("EMP_NAME")) continue;
                        break;
                    case "EMP_ALIAS":
                        if (!table.Columns.Contains("EMP_ALIAS"))
                        {
                            continue;
                        }
                        break;
                    default:
                        break;
                }

                // Only layout rows whose VISIBLE value is "1" produce a column.
                if (visible == "1")
                {
                    var tc = new TemplateField();

                    switch (fieldName)
                    {
                        case GridViewControl.Types.CHECKBOX:
                            tc.ItemTemplate = new GvCheckBoxTemplate(fieldName);
                            tc.ControlStyle.Width = width;
                            tc.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            // The select-all header checkbox is added only on gvView.
                            if (gv == gvView)
                                tc.HeaderTemplate = new GvCheckBoxHeader();
                            break;
                        case GridViewControl.Types.VIEW:
                        case GridViewControl.Types.EDIT:
                        case GridViewControl.Types.DELETE:
                            // View, edit and delete columns get a link button with no header text.
                            // GridViewRowBound fills in the icon and command.
                            tc.ItemTemplate = new GvLinkButtonTemplate(fieldName, "", false);
                            tc.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            break;
                        case BaseApprovalBizRefUtil.Route.ROUTE:
                        case BaseApprovalBizRefUtil.Route.ACTUAL_ROUTE:
                            tc.HeaderText = displayName;
                            // Route columns hold a placeholder that GetRoute fills per row.
                            tc.ItemTemplate = new GvPlaceHolderTemplate(fieldName);
                            tc.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            break;
                        case BaseApprovalBizRefUtil.Route.STATUS:
                            tc.HeaderText = displayName;
                            tc.ItemTemplate = new GvItemTemplate(fieldName, false);
                            tc.ControlStyle.Width = width;
                            tc.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            break;
                        default:
                            tc.HeaderText = displayName;
                            tc.ControlStyle.Width = width;
                            tc.ItemTemplate = new GvItemTemplate(fieldName, false);
                            break;
                    }
                    gv.Columns.Add(tc);
                }
            }

            #endregion
        }

        private void GridViewRowBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            // Each bound row must carry ID, STATUS, STAGE and SUBMITTED_BY columns, because they
            // are read unconditionally.
            var id = ((DataRowView)e.Row.DataItem).Row["ID"].ToTrim();
            var status = ((DataRowView)e.Row.DataItem).Row["STATUS"].ToTrim();
            var stage = ((DataRowView)e.Row.DataItem).Row["STAGE"].ToTrim();
            var submittedBy = ((DataRowView)e.Row.DataItem).Row["SUBMITTED_BY"].ToTrim();

            // Each column's field name, from GetField, decides how its cell control is filled.
            foreach (var c in gvView.Columns)
            {
                var fieldName = GetField(c);

                switch (fieldName)
                {
                    case GridViewControl.Types.CHECKBOX:
                        var po = (CheckBox)e.Row.FindControl(fieldName);
                        if (po == null) continue;
                        break;
                    case GridViewControl.Types.VIEW:
                        var z = (LinkButton)e.Row.FindControl(fieldName);
                        if (z == null) continue;
                        z.Text = "";
                        z.CssClass = "btn-icon";
                        var newHTMLgenericControl = new HtmlGenericControl() { InnerHtml = GetViewControl() };
                        z.Controls.Add(newHTMLgenericControl);
                        // The command name and the row ID as argument are what gvView_RowCommand
                        // reads back.
                        z.CommandName = fieldName;
                        z.CommandArgument = id;
                        break;
                    case GridViewControl.Types.EDIT:
                        var a = (LinkButton)e.Row.FindControl(fieldName);
                        if (a == null) continue;
                        a.Text = "";
                        var newHTMLgenericControl1 = new HtmlGenericControl() { InnerHtml = GetEditControl() };
                        a.CssClass = "btn-icon";
                        a.Controls.Add(newHTMLgenericControl1);
                        a.CommandName = fieldName;
                        a.CommandArgument = id;
                        // Supervisor edit rules: a pending record at stage 1 is editable only by
                        // its submitter, and pending records at other stages are left as they are.
                        // An approved record is hidden, and a rejected one follows SupCreateEvent.
                        // A record with no status is not affected.
                        if (Credential.Role == AccessRights.Supervisor && !string.IsNullOrEmpty(status))
                        {
                            if (status == "P")
                            {
                                if (stage.ToInt() == 1)
                                    a.Visible = submittedBy == SignInToken.EmpNo;
                            }
                            else if (status == "A")
                            {
                                a.Visible = false;
                            }
                            else if (status == "R")
                            {
                                a.Visible = SupCreateEvent;
                            }
                        }
                        // Applies to every role after the supervisor rules. In approval mode, or
                        // for approved records, editing is always hidden.
                        if (RequestKeys["trans"] == "Approve" || status == "A")
                        {
                            a.Visible = false;
                        }
                        break;
                    case GridViewControl.Types.DELETE:
                        var x = (LinkButton)e.Row.FindControl(fieldName);
                        if (x == null) return;
                        x.Text = "";
                        var newHTMLgenericControl2 = new HtmlGenericControl() { InnerHtml = GetDeleteControl() };
                        x.CssClass = "btn-icon";
                        x.Controls.Add(newHTMLgenericControl2);
                        x.CommandName = fieldName;
                        x.CommandArgument = id;
                        // Delete stays visible only for records with no status yet, and never in
                        // approval mode.
                        if (RequestKeys["trans"] == "Approve" || !string.IsNullOrEmpty(status))
                        {
                            x.Visible = false;
                        }
                        break;

                    case BaseApprovalBizRefUtil.Route.ROUTE:
                    case BaseApprovalBizRefUtil.Route.ACTUAL_ROUTE:
                    case BaseApprovalBizRefUtil.Route.STATUS_TEXT:
                        // ROUTE, ACTUAL_ROUTE and STATUS_TEXT cells are filled from the Route
                        // table loaded in BindData.
                        GetRoute(e, fieldName, "event", Route);
                        break;
                    default:
                        var b = (Label)e.Row.FindControl(fieldName);
                        if (b == null) continue;
                        // Any other column shows the text that GetText gives for its field.
                        b.Text = GetText(e, fieldName);
                        break;
                }

            }
        }

        /// <summary>
        /// Virtual, so a derived page can swap the icon markup. The path is rooted at the solution
        /// name, so a solution "X" gives "/X/Images/trash.gif".
        /// </summary>
        public virtual string GetDeleteControl()
        {
            return "<img src='" + string.Format("/{0}/Images/trash.gif", PathUtil.GetSolutionName()) + "' />";
        }

        public virtual string GetViewControl()
        {
            return "<img src='" + string.Format("/{0}/Images/magnify.gif", PathUtil.GetSolutionName()) + "' />";
        }

        public virtual string GetEditControl()
        {
            return "<img src='" + string.Format("/{0}/Images/edit.gif", PathUtil.GetSolutionName()) + "' />";
        }

        private void CreateLayout()
        {
            // The layout is loaded only when the signed-in user is an admin. For other users,
            // nothing is done here.
            if (SignInToken.IsAdmin)
            {
                new Handlers.LayoutHandler(Credential).LoadLayout();
            }
        }

        #endregion Method

        /// <summary>
        /// Collects the key value of every row whose CHECKBOX control is checked, read from the
        /// grid's DataKeys, so the key must be among its data key names. When nothing is checked, a
        /// prompt is shown and an empty list is returned, so callers loop zero times.
        /// </summary>
        private IEnumerable<string> GetSelectedId(GridView gv, string key = "ID")
        {
            var ms = new List<string>();
            foreach (GridViewRow row in gv.Rows)
            {
                var cb = (CheckBox)row.FindControl("CHECKBOX");
                if (cb == null) continue;
                if (cb.Checked)
                    ms.Add(gv.DataKeys[row.RowIndex].Values[key].ToTrim());
            }
            if (ms.Count == 0)
            {
                MsgBox.Prompt(this, Alert.SelectAtLeastOne);
            }
            return ms;
        }
    }
}
