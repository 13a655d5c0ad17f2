/*
 * Shows a filterable list of timesheets for a date range, employee and status, and lets
 * supervisors and HR approve, reject or delete the checked rows. On first load the filters are
 * filled from the sign-in token and the request keys. On postback, Page_Load runs any action
 * posted through btnAction, and only then does the PreRender handler rebind the list, so the rows
 * and the pending count already reflect that action. Each bound row makes its own service call to
 * fetch its detail columns. The shift list is fetched once and cached in ViewState for later rows
 * and postbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class List : MobileBasePage
    {
        /// <summary>
        /// These status texts fill the status filter, and the Pending one is also matched against
        /// each row's trimmed STATUS to count pending rows, so they must equal the stored values
        /// exactly.
        /// </summary>
        private const string ApprovedText = "Approved";
        private const string PendingText = "Pending";
        private const string RejectedText = "Rejected";
        private const string ViewStateShift = "ViewStateShift";
        /// <summary>
        /// Raw attribute markup that the page writes into the filter panel; it is set in
        /// InitControls on first load only.
        /// </summary>
        public string FilterBody;
        public string FilterIcon;
        private string _sort = "Date";

        public bool CanApprove
        {
            // Approvers are the sup and hr roles, compared without regard to case, so "SUP" also
            // qualifies.
            get { return SignInToken.Role.Equals("sup", StringComparison.CurrentCultureIgnoreCase) || SignInToken.Role.Equals("hr", StringComparison.CurrentCultureIgnoreCase); }
        }

        public string DisplayBar
        {
            get
            {
                if (!CanApprove)
                {
                    return string.Empty;
                }

                // For approvers, emits jQuery that clears all row checkboxes and toggles a row's
                // selected class on click; ticking shows the toolbar for one item, unticking
                // recounts the checked boxes, so the toolbar hides at zero.
                return @"
            //basic initializations
            $('.timesheet-list .timesheet-item input[type=checkbox]').removeAttr('checked');
            $('.timesheet-list').delegate('.timesheet-item input[type=checkbox]', 'click', function () {
                $(this).closest('.timesheet-item').toggleClass('selected');
                if (this.checked) TimesheetList.displayBar(1);//display action toolbar when a message is selected
                else {
                    TimesheetList.displayBar($('.timesheet-list input[type=checkbox]:checked').length);
                    //determine number of selected messages and display/hide action toolbar accordingly
                }
            });";
            }
        }

        /// <summary>
        /// Starts as "Date" and changes only through the Sort action; lvTimesheet_PreRender hands
        /// it to BindData.
        /// </summary>
        public string Sort
        {
            get
            {
                return _sort;
            }
            set
            {
                _sort = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Read-only inputs force dates to come from the pickers rather than typed text.
            dpStartDate.TextBox.Attributes.Add("readonly", "readonly");
            dpEndDate.TextBox.Attributes.Add("readonly", "readonly");

            if (!Page.IsPostBack)
            {
                // InitControls runs first because it reads the sign-in token's year and month to
                // set the default date range before the lists are filled.
                InitControls();
                FillDdlEmp();
                FillDdlStatus();
            }
            else
            {
                // Only a postback whose event target is btnAction carries an action; its argument
                // is JSON with Action and SortBy, e.g. {"Action":"approve"}.
                if (Request.Form["__EVENTTARGET"] == btnAction.ClientID)
                {
                    var jsonSerialize = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var parameter = Request.Form["__EVENTARGUMENT"];
                    var actionItem = jsonSerialize.Deserialize<ActionItem>(parameter);
                    Action(actionItem.Action, actionItem.SortBy);
                }
            }
        }

        public void lvTimesheet_PreRender(object sender, EventArgs e)
        {
            // Binding in PreRender runs after Page_Load and the control events, so approvals or
            // deletions made earlier in the same request are already in the data.
            BindData(Sort);
        }

        protected void lvTimesheet_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var hdId = e.Item.FindControl("hdId") as HtmlInputHidden;
                if (hdId != null)
                {
                    // The hidden fields hold the row's timesheet id and shift code; the shift
                    // label is set only when that code is in the shift list, otherwise it keeps
                    // its markup value.
                    int id = hdId.Value.ToInt();
                    var hdShift = e.Item.FindControl("hdShift") as HtmlInputHidden;
                    var shift = hdShift.Value;
                    var lblShift = e.Item.FindControl("lblShift") as Label;
                    if (lblShift != null)
                    {
                        var shifts = GetShifts();
                        if (shifts != null)
                        {
                            var itemShift = shifts.FirstOrDefault(m => m.Shift == shift);
                            if (itemShift != null)
                            {
                                lblShift.Text = string.Format("{0}", itemShift.Shift);
                            }
                        }
                    }

                    // One service call per row, passing the user's role, or an empty string
                    // without a sign-in token; the SHOWDATE column is dropped and the rest feed
                    // the row's nested detail list, which stays unbound when the call returns
                    // nothing.
                    var items = Service.GetTimeSheetJson(AuthToken, id, SignInToken != null ? SignInToken.Role : string.Empty, "LIST");
                    var list = new List<ColumnItem>();
                    if (items.Any())
                    {
                        list.AddRange(items.Where(result => result.Column != "SHOWDATE")
                                           .Select(result => new ColumnItem
                                           {
                                               Column = result.Column,
                                               Text = result.Text,
                                               Value = result.Value
                                           }).ToList());

                        var detailRepeater = e.Item.FindControl("lvTimesheetDetails") as ListView;
                        if (detailRepeater != null)
                        {
                            detailRepeater.DataSource = list;
                            detailRepeater.DataBind();
                        }
                    }
                }
            }
        }

        protected void btnDay_Click(object sender, EventArgs e)
        {
            // Each navigation button passes the role through EncryptUtil.AesEncrypt as the whole
            // query string of the target page.
            var hashtext = EncryptUtil.AesEncrypt("role=" + SignInToken.Role);
            Response.Redirect("Daily.aspx?" + hashtext);
        }

        protected void btnList_Click(object sender, EventArgs e)
        {
            var hashtext = EncryptUtil.AesEncrypt("role=" + SignInToken.Role);
            Response.Redirect("List.aspx?" + hashtext);
        }

        protected void btnEmp_ServerClick(object sender, EventArgs e)
        {
            var hashtext = EncryptUtil.AesEncrypt("role=" + Credential.Role);
            Response.Redirect("EmpView.aspx?" + hashtext);
        }

        protected void btnAction_Click(object sender, EventArgs e)
        {
        }

        private void FillDdlEmp()
        {
            ddlEmp.Items.Clear();

            // An exact "emp" role sees only itself, with LoginId as the value; any other role gets
            // every employee the role query returns for the timesheet flow, sorted by EMP_NAME and
            // valued by EMP_NO.
            if (SignInToken.Role == "emp")
            {
                var li = new ListItem
                {
                    Text = SignInToken.EmpName,
                    Value = SignInToken.LoginId
                };
                ddlEmp.Items.Add(li);
            }
            else
            {
                var query = new QueryItem { Emp = new EmpItem(), FlowType = "timesheet" };
                var view = new EmpManager(Credential).GetByRole(query).AsDataView();
                view.Sort = "EMP_NAME";
                foreach (DataRowView row in view)
                {
                    var li = new ListItem
                    {
                        Value = row["EMP_NO"].ToTrim(),
                        Text = row["EMP_NAME"].ToTrim()
                    };
                    ddlEmp.Items.Add(li);
                }
            }
        }

        private void FillDdlStatus()
        {
            ddlStatus.Items.Clear();
            ddlStatus.Items.Add("All");
            ddlStatus.Items.Add("Blank");
            ddlStatus.Items.Add(PendingText);
            ddlStatus.Items.Add(ApprovedText);
            ddlStatus.Items.Add(RejectedText);

            // A "status" request key preselects the filter, so its value must equal one of the
            // five texts added above.
            if (RequestKeys["status"] != null && !string.IsNullOrEmpty(RequestKeys["status"]))
            {
                ddlStatus.SelectedValue = RequestKeys["status"];
            }
        }

        private void InitControls()
        {
            // The default range is the whole month of the token's year and month: e.g. month 2
            // gives day 1 through firstDate plus one month minus one day, the last day of
            // February.
            DateTime firstDate = new DateTime(SignInToken.Year.ToInt(), SignInToken.Month.ToInt(), 1);
            dpStartDate.Text = firstDate.ToShortDateString();
            dpEndDate.Text = firstDate.AddMonths(1).AddDays(-1).ToShortDateString();

            // Employees, and requests with trans=Approve, get the filter panel hidden and the plus
            // icon; everyone else sees it expanded with the minus icon.
            if (SignInToken.Role == "emp" || RequestKeys["trans"] == "Approve")
            {
                divEmp.Style.Add("display", "none");
                FilterBody = @"style = ""display: none;""";
                FilterIcon = @"class=""icon-plus-square""";
            }
            else
            {
                FilterIcon = @"class=""icon-minus-square""";
            }
        }

        private void BindData(string sortBy = null)
        {
            // Fetches rows for the picked dates, employee and status, always shows them newest
            // first by DATE, and counts the rows with Pending status for the label.
            var items = new TimeSheetManager(Credential).Get(dpStartDate.Text.ToDateTime(), dpEndDate.Text.ToDateTime(), ddlEmp.SelectedValue,
                                                             ddlStatus.SelectedValue, string.Empty, false, null, null);
            var view = items.AsDataView();
            view.Sort = "DATE desc";
            lvTimesheet.DataSource = view;
            lvTimesheet.DataBind();

            int totalPending = items.AsEnumerable().Where(x => x["STATUS"].ToTrim() == PendingText).Count();
            lblPendingRecord.Text = string.Format("({0} Pending)", totalPending);
        }

        private void Action(string action, string sortBy = null)
        {
            // Search changes no state; the rebind in PreRender applies the current filter values.
            if (action.Equals("Search", StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            if (action.Equals("Sort", StringComparison.CurrentCultureIgnoreCase))
            {
                // Sort falls back to "EmpNo" when no SortBy came with the request.
                Sort = sortBy ?? "EmpNo";
                return;
            }

            // The checked checkboxes post as one comma-joined chkId value, e.g. "12,15" becomes
            // two service calls. With nothing checked, Split yields one empty entry and the
            // empty-ids guard skips it, so no call is made. Action names are matched in lowercase,
            // and any other name does nothing.
            var ids = Request["chkId"] ?? string.Empty;
            ids.Split(',').ToList().ForEach(m =>
                {
                    switch (action)
                    {
                        case "approve":
                            {
                                if (string.IsNullOrEmpty(ids))
                                {
                                    return;
                                }
                                Service.Approve(AuthToken, m.ToInt());
                                break;
                            }
                        case "reject":
                            {
                                if (string.IsNullOrEmpty(ids))
                                {
                                    return;
                                }
                                // Rejection is sent with an empty reason.
                                Service.Reject(AuthToken, m.ToInt(), string.Empty);
                                break;
                            }
                        case "delete":
                            {
                                if (string.IsNullOrEmpty(ids))
                                {
                                    return;
                                }

                                Service.Delete(AuthToken, m.ToInt());
                                break;
                            }
                    }
                });
        }

        /// <summary>
        /// Used from the markup; an empty time shows as "--:--", otherwise the value is parsed and
        /// shown on a 24-hour clock, e.g. "13:05".
        /// </summary>
        public string FormatTiming(string time)
        {
            if (string.IsNullOrEmpty(time))
            {
                return "--:--";
            }
            return time.ToDateTime().ToString("HH:mm");
        }

        private IEnumerable<ShiftViewItem> GetShifts()
        {
            // Once cached, ViewState keeps the list across postbacks, so the service is called
            // again only after a fresh first load.
            if (ViewState[ViewStateShift] != null)
            {
                return ViewState[ViewStateShift] as List<ShiftViewItem>;
            }

            // Null shift codes and descriptions become empty strings, so the code match in
            // lvTimesheet_ItemDataBound never compares against null.
            var items = Service.GetShifts(AuthToken).Select(m => new ShiftViewItem
            {
                Shift = m.Shift ?? string.Empty,
                ShiftDescription = m.ShiftDescription ?? string.Empty,
                TimeIn = m.TimeIn,
                TimeOut = m.TimeOut
            }).ToList();

            ViewState[ViewStateShift] = items;

            return items;
        }
    }
}
