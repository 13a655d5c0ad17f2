/*
 * Runs an overtime requisition page where users filter requests by date range, status and employee
 * grouping, then withdraw, approve or reject the rows they pick. Page_Init sets up the shared data
 * filter, and Page_Load fills the controls on first request. Every action and filter change ends
 * in BindData. BindData pages results through the custom pager and keeps the last filter values in
 * ViewState, so it knows whether to reload all rows or fetch just one page. Selected rows arrive
 * as a comma-separated ID list in the hidden field, and each action applies its manager call to
 * every ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseOtRequisition : BasePage
    {
        protected BaseUiDatePicker StartDate;
        protected BaseUiDatePicker EndDate;
        protected BaseUiDialog dialogEdit;
        protected Button btnQuery;
        protected Button btnWithdraw;
        protected Button btnApprove;
        protected Button btnReject;
        protected DropDownList ddlStatus;
        protected System.Web.UI.WebControls.HiddenField hidID;

        protected string ddlGrouping1
        {
            get
            {
                // Returns the client ID of the first filter row whose ID contains the group-0
                // marker, or null when none matches; the two properties below do the same for
                // groups 1 and 2.
                return DataFilter.AllRowsClientID.ToArray().FirstOrDefault(id => id.Contains("tblMapGroup_0"));
            }
        }
        protected string ddlGrouping2
        {
            get
            {
                return DataFilter.AllRowsClientID.ToArray().FirstOrDefault(id => id.Contains("tblMapGroup_1"));
            }
        }
        protected string ddlGrouping3
        {
            get
            {
                return DataFilter.AllRowsClientID.ToArray().FirstOrDefault(id => id.Contains("tblMapGroup_2"));
            }
        }
        protected OtReqGrid reqGrid;
        protected TextBox txtReason;
        protected System.Web.UI.UserControl pager;

        private BaseDataFilter DataFilter
        {
            get { return (BaseDataFilter)(object)ddlGrouping; }
        }

        private BaseCustomPager CustomPager
        {
            get { return (BaseCustomPager)(object)pager; }
        }

        #region Event Handlers

        protected void Page_Init(object sender, EventArgs e)
        {
            // The filter must be set up here, before Page_Load, so its grouping and employee
            // lookup are ready when postback data is read.
            DataFilter.ModuleToken = TimeSheetToken;
            DataFilter.FlowType = "otreq";
            DataFilter.MapFieldGroupingSetting = Handler.GetGrouping("otRequisition", "");
            DataFilter.EmpCodeCategory = "WGP";
            // A click on the employee navigator rebinds the grid through EmpNavigatorClick.
            DataFilter.EmpNavigatorClick += new EventHandler(EmpNavigatorClick);
            this.GetEmpSearch(DataFilter, "otRequisition", true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.InitControls();
                this.FillDdlGrouping();
                this.FillDdlStatus();

                this.BindData();
            }
            else
            {
                // Changing a grouping changes which employees can be picked, so the lookup list is
                // rebuilt before any rebind.
                if (DataFilter.IsPostBackGrouping())
                {
                    DataFilter.BindEmpLookUp();
                }
                // On a postback the grid is rebound only when a grouping, the employee lookup or
                // the query button started it; other buttons rebind in their own click handlers.
                if (DataFilter.IsPostBackGrouping() || DataFilter.IsPostBackEmpLookUp() || Request.Params["__EVENTTARGET"] == btnQuery.ClientID)
                {
                    this.BindData();
                }
            }

            //This edit handler is to reload grid row and close dialog.
            string scriptText = @" function EditIsDoneHandler(obj, row) {
                                UpdateRecord(" + reqGrid.GridClientId + @",obj, row);
                                $FindDialog('" + dialogEdit.ClientID + @"').dialog('close');
                            }";
            // Startup scripts are not kept across postbacks, so the edit-done handler is
            // registered again on every request.
            Page.ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page),
                 "EditIsDoneHandler", scriptText, true);
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void btnWithdraw_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidID.Value))
            {
                // Comma-separated IDs in hidID.Value
                string[] ids = hidID.Value.Split(',');
                var manager = new OtReqManager(Credential);
                Tuple<bool, string> notify = Tuple.Create(true, string.Empty);

                // The cancel notice is sent before the loop, while the requisitions still exist;
                // the loop then deletes them.
                if (TimeSheetToken.OtReqMail.Contains("Cancel"))
                {
                    notify = manager.NotifyCancel(ids);
                }

                foreach (string id in ids)
                {
                    var query = new QueryItem { Id = id.ToInt() };
                    var obj = manager.GetEntity(query);
                    if (obj != null)
                    {
                        // After each deletion the employee's attendance for that date and shift is
                        // reprocessed, so the timesheet no longer counts the withdrawn overtime.
                        Handler.Delete<OtReqEntity>(obj, null, true);

                        // Recalculate the attendance
                        new TimeSheetManager(Credential).Reprocess(obj.EmpNo, obj.Date.Value, obj.Shift.Shift, "Blank");
                    }
                }

                // A failed notice is shown to the user, but the success message still follows,
                // because the records were already withdrawn.
                if (!notify.Item1)
                {
                    MsgBox.Prompt(this, notify.Item2);
                }
                MsgBox.Prompt(this, "Record has been withdrawn.");
            }
            this.BindData();
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidID.Value))
            {
                string[] ids = hidID.Value.Split(',');
                var manager = new OtReqManager(Credential);
                foreach (string id in ids)
                {
                    var query = new QueryItem { Id = id.ToInt() };
                    var obj = manager.GetEntity(query);
                    if (obj != null)
                    {
                        // IDs that match no entity are skipped without a message.
                        manager.Approve(obj);
                    }
                }

                // Approval notices go out only after every selected record is approved, and only
                // when the module's mail setting includes "Approve".
                if (TimeSheetToken.OtReqMail.Contains("Approve"))
                {
                    var notify = manager.NotifyApprove(ids);
                    if (!notify.Item1) {
                        MsgBox.Prompt(this, notify.Item2);
                    }
                }

                MsgBox.Prompt(this, "Record has been approved.");
            }
            this.BindData();
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidID.Value))
            {
                // A blank or whitespace-only reason stops the rejection before any record changes;
                // the grid is still rebound so the page does not come back empty.
                if (string.IsNullOrEmpty(txtReason.Text.ToTrim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Reason"));
                    this.BindData();
                    return;
                }
                string[] ids = hidID.Value.Split(',');
                var manager = new OtReqManager(Credential);
                foreach (string id in ids)
                {
                    var query = new QueryItem { Id = id.ToInt() };
                    var obj = manager.GetEntity(query);
                    if (obj != null)
                    {
                        // Each selected record gets the same trimmed reason.
                        manager.Reject(obj, txtReason.Text.ToTrim());
                    }
                }

                if (TimeSheetToken.OtReqMail.Contains("Reject"))
                {
                    var notify = manager.NotifyReject(ids);
                    if (!notify.Item1) {
                        MsgBox.Prompt(this, notify.Item2);
                    }
                }

                MsgBox.Prompt(this, "Record has been rejected.");
            }
            this.BindData();
        }

        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            // The new page size is stored on the pager before rebinding, so BindData reads it when
            // it works out the page window.
            CustomPager.PageSize = e.CurrentPageSize;
            this.BindData();
        }

        protected void EmpNavigatorClick(object sender, EventArgs e)
        {
            this.BindData();
        }

        #endregion

        #region Methods

        private void FillDdlGrouping()
        {
            DataFilter.GetMapFieldMultiSelect(0);
        }

        private void FillDdlStatus()
        {
            // Each item's text is also its value; the status query-string value must match one of
            // these four to be selected.
            ddlStatus.Items.Add("All");
            ddlStatus.Items.Add("Pending");
            ddlStatus.Items.Add("Approved");
            ddlStatus.Items.Add("Rejected");

            if (!string.IsNullOrEmpty(RequestKeys["status"]))
            {
                ddlStatus.SelectedValue = RequestKeys["status"];
            }
        }

        private void InitControls()
        {
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();

            var current = new DateTime(year, month, 1);
            // Dates default to the whole month from the sign-in token's year and month, unless
            // DateFrom or DateTo supplies a value.
            var fromDate = DateFrom ?? current;
            var toDate = DateTo ?? Lorrerex.Misc.Utils.DateUtil.GetMonthLastDate(current);

            if (!string.IsNullOrEmpty(RequestKeys["startdate"]))
            {
                fromDate = RequestKeys["startdate"].ToDateTime();
            }
            if (!string.IsNullOrEmpty(RequestKeys["enddate"]))
            {
                toDate = RequestKeys["enddate"].ToDateTime();
            }
            // A period key wins over startdate and enddate: its first four characters give the
            // year and the next two the month, and the range covers that whole month.
            if (!string.IsNullOrEmpty(RequestKeys["period"]))
            {
                string period = RequestKeys["period"].ToTrim();
                year = period.Substring(0, 4).ToInt();
                month = period.Substring(4, 2).ToInt();
                fromDate = new DateTime(year, month, 1);
                toDate = Lorrerex.Misc.Utils.DateUtil.GetMonthLastDate(fromDate);
            }

            StartDate.Text = fromDate.ToString("dd/MM/yyyy");
            EndDate.Text = toDate.ToString("dd/MM/yyyy");

            // Entry and HR users can withdraw; supervisors and HR can approve or reject. Other
            // roles see none of these buttons.
            if (SignInToken.Role == "entry" || SignInToken.Role == "hr")
            {
                btnWithdraw.Visible = true;
            }
            if (SignInToken.Role == "sup" || SignInToken.Role == "hr")
            {
                btnApprove.Visible = true;
                btnReject.Visible = true;
            }

            // An empno value of "all" selects every employee in the multi-select, but only if the
            // list has items.
            if (RequestKeys["empno"] == "all" && DataFilter.BaseEmployeeMultiSelect.Items.Count > 0)
            {
                for (int i = 0; i < DataFilter.BaseEmployeeMultiSelect.Items.Count; i++)
                {
                    DataFilter.BaseEmployeeMultiSelect.Items[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// Bind data to data grid
        /// </summary>
        private void BindData()
        {
            try
            {
                if (StartDate.Text.ToDate() > EndDate.Text.ToDate())
                {
                    MsgBox.Prompt(this, "Invalid date range.");
                }

                var manager = new OtReqManager(Credential);
                var query = new QueryItem
                {
                    Employees = SelectedEmployees,
                    StartDate = StartDate.Text.ToDate(),
                    EndDate = EndDate.Text.ToDate(),
                    Status = ddlStatus.SelectedValue.ToTrim()
                };

                // Page setting
                int pageSize = CustomPager.PageSize;
                int pageIndex = CustomPager.PageIndex;
                // The start row is 1-based: page index 0 gives row 1, and page index 2 with page
                // size 20 gives 2 × 20 + 1 = 41.
                int startRowIndex = pageIndex <= 0 ? 1 : (pageIndex * pageSize) + 1;

                bool reset = true;
                // If any of the four filter values differs from the last bind, reset stays true;
                // otherwise the pager's own Reset flag decides whether to reload.
                if (this.ViewState["StartDate"].ToDate() == StartDate.Text.ToDate() &&
                    this.ViewState["EndDate"].ToDate() == EndDate.Text.ToDate() &&
                    this.ViewState["Employees"].ToString() == SelectedEmployees &&
                    this.ViewState["Status"].ToString() == ddlStatus.SelectedValue.ToTrim())
                {
                    reset = CustomPager.Reset;
                }

                List<OtReqEntity> entities;
                if (reset)
                {
                    // On reset, all matching rows are fetched so the pager can work out its totals
                    // from the full table.
                    entities = manager.GetEntities(query).ToList();
                    CustomPager.Reset = true;
                    CustomPager.SetPager(entities.ToDataTable(), null, null);
                    // The list is then cut to the first page; for example, 53 rows with page size
                    // 20 have index 20 removed until 20 rows remain.
                    pageSize = CustomPager.PageSize; // reassign the new pageSize set by setpager()
                    // Customize paging from database by List method
                    while (entities.Count > pageSize)
                    {
                        entities.RemoveAt(pageSize);
                    }
                }
                else
                {
                    // Without a reset, only the requested page window is fetched from the
                    // database.
                    entities = manager.GetEntities(query, pageSize, startRowIndex).ToList();
                }

                manager.CreateTotal(entities);

                // Storing the filter values after the fetch lets the next bind compare against
                // them and skip the full reload.
                this.ViewState["StartDate"] = StartDate.Text.ToDate();
                this.ViewState["EndDate"] = EndDate.Text.ToDate();
                this.ViewState["Employees"] = SelectedEmployees;
                this.ViewState["Status"] = ddlStatus.SelectedValue.ToTrim();

                if (entities.Count <= 0)
                {
                    // An empty result counts as an error only when the status is "All"; an empty
                    // Pending, Approved or Rejected filter just shows no rows.
                    if (ddlStatus.SelectedValue.ToTrim() == "All")
                    {
                        throw new Exception("Please setup the duty roster.");
                    }
                }

                // Bind grid
                var handler = new Solution.Shared.Handlers.LayoutHandler(Credential);
                // The grid layout is looked up by the "otreq" flow and the user's role; without a
                // layout the grid cannot be bound.
                var dt = handler.Get(string.Empty, string.Empty, string.Empty, "otreq", SignInToken.Role);
                if (dt == null || dt.Rows.Count <= 0)
                {
                    throw new Exception("Please setup the layout");
                }

                reqGrid.Layout = dt;
                // The grid settings are assigned before DataSource, so the grid already has its
                // layout, dialog, user and role when the rows arrive.
                reqGrid.PopupWindowControlId = dialogEdit.ClientID; // pass the popup dialog ClientID for Edit
                reqGrid.CurrentEmpNo = SignInToken.UserId; // pass the UserId for sign in token for checking
                reqGrid.Role = SignInToken.Role;
                reqGrid.DataSource = entities;
            }
            catch (Exception ex)
            {
                // Any failure here, including the setup checks above, is shown as a message box,
                // and the grid is not given new data on that request.
                MsgBox.Prompt(this, ex.Message);
            }
        }
        
        #endregion
    }
}
