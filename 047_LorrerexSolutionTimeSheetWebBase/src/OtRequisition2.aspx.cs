/*
 * Lists overtime requisitions for a date range, status and set of selected employees, and lets the
 * user withdraw, approve or reject a batch of them. Page_Init configures the grouping and employee
 * selector. The first load seeds dates, status and button panels from request keys and the sign-in
 * token. Every request then ends in BindData, which reloads the grid. BindData keeps the last
 * query's dates, employees and status in ViewState, so it can tell a changed filter, which
 * requeries and re-seeds the pager, from paging on the same filter. Each batch button reads ids
 * from hidID, calls OtReq2Manager, rebinds and prompts the manager's message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Misc.Utils;
using Extensions = Lorrerex.Misc.Extensions;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseOtRequisition2 : Core.BasePage
    {
        protected Button btnQuery;
        protected BaseUiDatePicker StartDate;
        protected BaseUiDatePicker EndDate;
        protected BaseUiDialog dialogEdit;
        protected DropDownList ddlStatus;
        protected HiddenField hidID;
        protected HtmlGenericControl divWithdraw;
        protected HtmlGenericControl divApprove;
        protected OtReq2Grid reqGrid;
        protected TextBox txtReason;
        protected BaseCustomPager pager;

        /// <summary>
        /// Returns the first grouping-row client ID containing "tblMapGroup_0", or null if none
        /// matches; ddlGrouping2 and ddlGrouping3 do the same for "tblMapGroup_1" and
        /// "tblMapGroup_2".
        /// </summary>
        protected string ddlGrouping1
        {
            get
            {
                return ddlGrouping.AllRowsClientID.ToArray()
                    .FirstOrDefault(id => id.Contains("tblMapGroup_0"));
            }
        }

        protected string ddlGrouping2
        {
            get
            {
                return ddlGrouping.AllRowsClientID.ToArray()
                    .FirstOrDefault(id => id.Contains("tblMapGroup_1"));
            }
        }

        protected string ddlGrouping3
        {
            get
            {
                return ddlGrouping.AllRowsClientID.ToArray()
                    .FirstOrDefault(id => id.Contains("tblMapGroup_2"));
            }
        }

        /// <summary>
        /// Init runs before postback events, so the selector gets its token, flow type, grouping
        /// settings and navigator handler before any click is dispatched; the handler has to be
        /// attached again on every request.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "otreq";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("otRequisition", String.Empty);
            ddlGrouping.EmpCodeCategory = "WGP";
            ddlGrouping.EmpNavigatorClick += EmpNavigatorClick;
            GetEmpSearch(ddlGrouping, "otRequisition", true);
        }

        /// <summary>
        /// On the first request InitControls must run before FillDdlGrouping and FillDdlStatus.
        /// BindData runs on every request, so a button postback binds once here and again in its
        /// own handler, after its action.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControls();
                FillDdlGrouping();

                FillDdlStatus();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }
            }
            BindData();
            // Registered on every request so the client-side EditIsDoneHandler always carries the
            // current grid and dialog client IDs; it updates the edited row and closes the edit
            // dialog.
            string script = @" function EditIsDoneHandler(obj, row) {
                                UpdateRecord(" + reqGrid.GridClientId + @",obj, row);
                                $FindDialog('" + dialogEdit.ClientID + @"').dialog('close');
                            }";
            Page.ClientScript.RegisterStartupScript(typeof(Page), "EditIsDoneHandler", script, true);
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// hidID holds comma-separated requisition ids; when it is empty nothing happens and the
        /// grid is not rebound beyond Page_Load.
        /// </summary>
        protected void btnWithdraw_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(hidID.Value))
            {
                string[] ids = hidID.Value.Split(',');
                ResultItem result = new OtReq2Manager(Credential).BatchDelete(ids);
                BindData();
                MsgBox.Prompt(this, result.Message);
            }
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(hidID.Value))
            {
                string[] ids = hidID.Value.Split(',');
                ResultItem result = new OtReq2Manager(Credential).BatchApprove(ids);
                BindData();
                MsgBox.Prompt(this, result.Message);
            }
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(hidID.Value))
            {
                // A reject needs a reason; if the text is empty after ToTrim, the user is prompted
                // and the grid rebound without rejecting anything.
                if (String.IsNullOrEmpty(txtReason.Text.ToTrim()))
                {
                    MsgBox.Prompt(this, String.Format(Alert.RequireInput, "Reason"));
                    BindData();
                    return;
                }
                string[] ids = hidID.Value.Split(',');
                ResultItem result = new OtReq2Manager(Credential).BatchReject(ids, txtReason.Text.ToTrim());
                BindData();
                MsgBox.Prompt(this, result.Message);
            }
        }

        /// <summary>
        /// The new page size is stored before rebinding because BindData reads pager.PageSize to
        /// build the row range.
        /// </summary>
        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            pager.PageSize = e.CurrentPageSize;
            BindData();
        }

        protected void EmpNavigatorClick(object sender, EventArgs e)
        {
            BindData();
        }
        private void FillDdlGrouping()
        {
            ddlGrouping.GetMapFieldMultiSelect(0);
        }

        private void FillDdlStatus()
        {
            // Items.Add with a string makes "All" both the text and the value, so BindData sees
            // the status "All".
            ddlStatus.Items.Add("All");
            ddlStatus.Items.Add(new ListItem("Pending", "P"));
            ddlStatus.Items.Add(new ListItem("Approved", "A"));
            ddlStatus.Items.Add(new ListItem("Rejected", "R"));

            // The status request key is matched against the display text, so "Approved" selects
            // value "A".
            if (RequestKeys["status"] != null && !string.IsNullOrEmpty(RequestKeys["status"]))
            {
                ddlStatus.SelectedValue = ddlStatus.Items.FindByText(RequestKeys["status"]).Value;
            }
        }

        /// <summary>
        /// Dates are chosen in increasing precedence: the sign-in year and month give that whole
        /// month, then DateFrom and DateTo, then the startdate and enddate keys, and last the
        /// period key, which overrides both ends.
        /// </summary>
        private void InitControls()
        {
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();
            DateTime startDate = new DateTime(year, month, 1);

            DateTime endDate = DateUtil.GetMonthLastDate(startDate);

            if (DateFrom != null)
                startDate = DateFrom.GetValueOrDefault();

            if (DateTo != null)
                endDate = DateTo.GetValueOrDefault();

            if (!string.IsNullOrEmpty(RequestKeys["startdate"]))
            {
                startDate = Extensions.ToDateTime(RequestKeys["startdate"]);
            }

            if (!string.IsNullOrEmpty(RequestKeys["enddate"]))
            {
                endDate = Extensions.ToDateTime(RequestKeys["enddate"]);
            }

            if (!string.IsNullOrEmpty(RequestKeys["period"]))
            {
                string period = RequestKeys["period"].ToTrim();
                // period is read as yyyyMM, so "202403" gives 1 March 2024 through the last date
                // DateUtil.GetMonthLastDate returns for that month.
                year = period.Substring(0, 4).ToInt();
                month = period.Substring(4, 2).ToInt();

                startDate = new DateTime(year, month, 1);
                endDate = DateUtil.GetMonthLastDate(startDate);
            }

            if (RequestKeys["trans"] == "Approve")
            {
                // Approval mode widens the range two months back, for example a 1 March start
                // becomes 1 January. It also forces empno to "all" so every employee gets selected
                // below.
                startDate = startDate.AddMonths(-2);
                divApprove.Visible = SignInToken.Role == "sup" || SignInToken.Role == "hr";
                RequestKeys["empno"] = "all";
            }
            else
            {
                // Outside approval mode, withdraw is offered to entry and hr roles, and to emp
                // only when OtReqSelfEdit is "1".
                divWithdraw.Visible =
                    (SignInToken.Role == "emp" && TimeSheetToken.OtReqSelfEdit == "1") || SignInToken.Role == "entry" || SignInToken.Role == "hr";
            }

            if (RequestKeys["empno"] == "all")
            {
                if (this.ddlGrouping.BaseEmployeeMultiSelect.Items.Count > 0)
                {
                    for (int i = 0; i < this.ddlGrouping.BaseEmployeeMultiSelect.Items.Count; i++)
                    {
                        this.ddlGrouping.BaseEmployeeMultiSelect.Items[i].Selected = true;
                    }
                }
            }
            // Dates are written as dd/MM/yyyy, the form ToDate later parses back in BindData.
            StartDate.Text = startDate.ToString("dd/MM/yyyy");
            EndDate.Text = endDate.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Sets the page title, loads the layout and the requisitions for the current filters, then
        /// hands both to the grid. Any exception, including the ones thrown here, ends as a prompt.
        /// </summary>
        private void BindData()
        {
            LanguageUtil languageUtil = new LanguageUtil(SignInToken.Module, SignInToken.Language);
            if (RequestKeys["trans"] == "Approve")
            {
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = languageUtil.Translate("Approve OT Requisition");
            }
            else
            {
                (Master.FindControl("smb") as BaseSiteMapBar).PageTitle = languageUtil.Translate("View OT Requisition");
            }

            try
            {
                DateTime? dateStart = StartDate.Text.ToDate();
                DateTime? dateTo = EndDate.Text.ToDate();

                // An inverted range only prompts; the query still runs with those dates.
                if (dateStart != null && dateTo != null && dateStart > dateTo)
                {
                    MsgBox.Prompt(this, "Invalid date range.");
                }

                // The grid layout is looked up for flow "otreq" and the user's role; without rows
                // nothing can be shown, so it throws.
                DataTable dtLayout = new LayoutHandler(Credential).Get("", "", "", "otreq", SignInToken.Role);
                if (dtLayout == null || dtLayout.Rows.Count <= 0)
                {
                    throw new Exception("Please setup the layout");
                }

                List<OtReq2Item> items = new List<OtReq2Item>();
                DataTable pagerTable = null;

                // Approval mode always queries pending ("P") requisitions, whatever ddlStatus
                // shows.
                string status = RequestKeys["trans"] == "Approve" ? "P" : ddlStatus.SelectedValue.ToTrim();
                int pageSize = pager.PageSize;
                int pageIndex = pager.PageIndex;
                // The row index is 1-based: page index 0 gives 1, and page index 2 with page size
                // 20 gives 41.
                int startrowindex = pageIndex <= 0 ? 1 : (pageIndex * pageSize) + 1;

                bool resetPager = true;
                var manager = new OtReq2Manager(Credential);

                // Only when dates, employees and status all match the last query does the pager's
                // own Reset flag decide; any changed filter forces a reset.
                if (ViewState["StartDate"].ToDate() == StartDate.Text.ToDate() &&
                    ViewState["EndDate"].ToDate() == EndDate.Text.ToDate() &&
                    ViewState["Employees"].ToString() == SelectedEmployees &&
                    ViewState["Status"].ToString() == ddlStatus.SelectedValue.ToTrim())
                {
                    resetPager = pager.Reset;
                }

                if (resetPager)
                {
                    // A reset query passes no page arguments; the returned table seeds the pager,
                    // and the page size is read back from it.
                    var list = manager.Get(RequestKeys["trans"], SelectedEmployees, StartDate.Text.ToDate(),
                        EndDate.Text.ToDate(), null, status);
                    items = list.Item1;
                    pagerTable = list.Item2;

                    pager.Reset = true;
                    pager.SetPager(pagerTable);
                    pageSize = pager.PageSize;
                }
                else
                {
                    // Same filters as before, so only the requested page is fetched, starting at
                    // startrowindex.
                    var list = manager.Get(RequestKeys["trans"], SelectedEmployees, StartDate.Text.ToDate(),
                        EndDate.Text.ToDate(), null, status, pageSize, startrowindex);
                    items = list.Item1;
                    pagerTable = list.Item2;
                }

                manager.CreateTotal(items);

                // Stored after the query for the next comparison. The status stored is ddlStatus's
                // value, not the "P" used in approval mode.
                ViewState["StartDate"] = StartDate.Text.ToDate();
                ViewState["EndDate"] = EndDate.Text.ToDate();
                ViewState["Employees"] = SelectedEmployees;
                ViewState["Status"] = ddlStatus.SelectedValue.ToTrim();

                // Outside approval mode, an empty result under status "All" is reported as a
                // missing duty roster.
                if (RequestKeys["trans"] != "Approve" && items.Count <= 0 && ddlStatus.SelectedValue.ToTrim() == "All")
                {
                    throw new Exception("Please setup the duty roster.");
                }

                // Approver names are filled in only when the layout shows both APPROVED_BY and
                // $APPROVED_BY_NAME.
                if (dtLayout.Select("FIELD_NAME = 'APPROVED_BY'").Any() && dtLayout.Select("FIELD_NAME = '$APPROVED_BY_NAME'").Any())
                {
                    manager.GetApprovedByName(items);
                }

                // The grid gets the layout, the edit dialog, the current user and role, and the OT
                // lock date, time and access setting.
                reqGrid.Layout = dtLayout;
                reqGrid.PopupWindowControlId = dialogEdit.ClientID;
                reqGrid.CurrentEmpNo = SignInToken.UserId;
                reqGrid.Role = SignInToken.Role;
                reqGrid.DataSource = items;
                reqGrid.Trans = RequestKeys["trans"];
                reqGrid.LockDate = manager.GetLockDate();
                reqGrid.LockTime = TimeSheetToken.OtReqLockDayTime.ToTime();
                reqGrid.LockDateAccess = TimeSheetToken.OtReqLockDayTimeAccess;
            }
            catch (Exception ex)
            {
                MsgBox.Prompt(this, ex.Message);
            }
        }
    }
}
