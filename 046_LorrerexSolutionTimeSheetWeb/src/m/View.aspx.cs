/*
 * Mobile page that lists one employee's timesheet rows for a month or a date range, filtered by
 * status, and lets the sup and hr roles approve or reject the rows they tick. On the first load it
 * fills the selectors and sets the dates. Later postbacks aimed at btnAction carry a JSON action
 * that runs the approval calls. The list is rebound in its PreRender handler, so every request
 * ends by querying TimeSheetManager again with the current filters. ItemDataBound formats each
 * row's shift, lost hours and overtime. The static LoadDetails web method returns one record's
 * columns as an HTML panel, with credentials rebuilt from the session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Service;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class View : MobileBasePage
    {
        /// <summary>
        /// Status texts used as filter options; BindData counts pending rows by exact match on the
        /// trimmed STATUS value against PendingText.
        /// </summary>
        private const string ApprovedText = "Approved";
        private const string PendingText = "Pending";
        private const string RejectedText = "Rejected";
        /// <summary>
        /// ViewState key under which GetShifts keeps the shift list across postbacks.
        /// </summary>
        private const string ViewStateShift = "ViewStateShift";

        /// <summary>
        /// Parses the txtDate request value as dash-separated year, month and day parts; returns
        /// null when it is absent or empty, and fewer than three parts throw.
        /// </summary>
        public DateTime? SearchDate
        {
            get
            {
                var strDate = Request["txtDate"];
                if (!string.IsNullOrEmpty(strDate))
                {
                    var arrDate = strDate.Split('-');
                    var date = new DateTime(arrDate[0].ToInt(), arrDate[1].ToInt(), arrDate[2].ToInt());
                    return date;
                }
                return null;
            }
        }

        /// <summary>
        /// True only for the sup and hr roles, compared ignoring case; it decides whether the
        /// approve and reject controls and the row checkboxes are shown.
        /// </summary>
        public bool CanApprove
        {
            get
            {
                return (Credential.Role.Equals("sup", StringComparison.CurrentCultureIgnoreCase) ||
                    Credential.Role.Equals("hr", StringComparison.CurrentCultureIgnoreCase));
            }
        }

        #region event handler

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request so the date boxes cannot be typed into.
            dpStartDate.TextBox.Attributes.Add("readonly", "readonly");
            dpEndDate.TextBox.Attributes.Add("readonly", "readonly");

            if (!Page.IsPostBack)
            {
                // FillDdlYear and FillDdlMonth must run before the call below, because
                // SetDateRange reads their selected values.
                InitControls();
                FillDdlEmp();
                FillDdlYear();
                FillDdlMonth();
                FillDdlStatus();

                // Calling the handler directly sets which of the year-month and date-range rows is
                // visible and fills the date pickers for the first render.
                chkYearMonthDateRange_CheckedChanged(chkYearMonthDateRange, e);
            }
            else
            {
                // Custom postback: the client posts with btnAction's ClientID as the event target
                // and an ActionItem serialized as JSON in the event argument.
                if (Request.Form["__EVENTTARGET"] == btnAction.ClientID)
                {
                    var ser = new JavaScriptSerializer();
                    var evntArg = Request.Form["__EVENTARGUMENT"];
                    var data = ser.Deserialize<ActionItem>(evntArg);
                    this.Action(data.Action, data.SortBy);
                }
            }
        }

        /// <summary>
        /// Rebinding here, late in every request, means the list reflects approvals that Action
        /// made earlier in the same request and picks up any changed filter.
        /// </summary>
        public void lvTimesheet_PreRender(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// For each data row, sets the shift label, the red lost-hours and green overtime figures,
        /// and hides the row checkbox from non-approvers.
        /// </summary>
        protected void lvTimesheet_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var hdId = e.Item.FindControl("hdId") as HtmlInputHidden;
                if (hdId != null)
                {
                    var id = hdId.Value.ToInt();

                    var hdShift = e.Item.FindControl("hdShift") as HtmlInputHidden;
                    var shift = hdShift.Value.ToTrim();

                    var lbl = e.Item.FindControl("lblShift") as Label;
                    if (lbl != null)
                    {
                        // The first row in a request fetches and caches the shifts in ViewState;
                        // later rows and postbacks read that cache.
                        var shifts = GetShifts();
                        if (shifts != null)
                        {
                            var shiftModel = shifts.FirstOrDefault(m => m.Shift == shift);
                            if (shiftModel != null)
                            {
                                // The label is set only when the row's trimmed shift code matches
                                // a known shift; otherwise it keeps its markup text.
                                lbl.Text = string.Format("{0}", shiftModel.Shift);
                            }
                        }
                    }
                }

                var hdLtHrs = e.Item.FindControl("hdLtHrs") as HtmlInputHidden;
                var hdUtHrs = e.Item.FindControl("hdUtHrs") as HtmlInputHidden;
                var hdOt1 = e.Item.FindControl("hdOt1") as HtmlInputHidden;
                var hdOt2 = e.Item.FindControl("hdOt2") as HtmlInputHidden;
                var hdOt3 = e.Item.FindControl("hdOt3") as HtmlInputHidden;

                var lblHrs1 = e.Item.FindControl("lblHrs1") as Label;
                var lblHrs2 = e.Item.FindControl("lblHrs2") as Label;

                // Empty hidden values count as zero hours.
                var lt = 0d;
                if (hdLtHrs.Value != string.Empty)
                {
                    lt = hdLtHrs.Value.ToDouble();
                }

                var ut = 0d;
                if (hdUtHrs.Value != string.Empty)
                {
                    ut = hdUtHrs.Value.ToDouble();
                }

                var ot = 0d;
                if (hdOt1.Value != string.Empty) ot += hdOt1.Value.ToDouble();
                if (hdOt2.Value != string.Empty) ot += hdOt2.Value.ToDouble();
                if (hdOt3.Value != string.Empty) ot += hdOt3.Value.ToDouble();

                // Late and undertime hours are shown together as one negative figure; for example,
                // lt 0.5 and ut 0.25 display "-0.75" in red.
                if (lt + ut > 0)
                {
                    lblHrs1.Text = string.Format("-{0:0.00}", (lt + ut));
                    lblHrs1.Style.Add("color", "red");
                }
                else
                {
                    // With no lost hours the label gets a filler of spaces instead of a zero.
                    lblHrs1.Text = "&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp";
                }
                // Overtime is the sum of the three OT fields; 1 + 0.5 + 0 shows "+1.50". With no
                // else branch, zero overtime leaves the label's markup text.
                if (ot > 0)
                {
                    lblHrs2.Text = string.Format("+{0:0.00}", ot);
                    lblHrs2.Style.Add("color", "green");
                }

                var chkRow = e.Item.FindControl("chkRow") as HtmlInputCheckBox;
                if (chkRow != null)
                {
                    if (!CanApprove)
                    {
                        // A hidden checkbox stays unchecked, so Action never picks that row up.
                        chkRow.Visible = false;
                    }
                }
            }
        }

        protected void btnDay_Click(object sender, EventArgs e)
        {
            // Passes the selected employee in the encrypted key e, which FillDdlEmp reads back to
            // preselect it on the daily page's counterpart.
            var parameter = "e=" + this.ddlEmp.SelectedValue;
            parameter = EncryptUtil.AesEncrypt(parameter);
            Response.Redirect(string.Format("Daily.aspx?{0}", parameter));
        }

        protected void btnList_Click(object sender, EventArgs e)
        {
            // Reloads this page with the same employee preselected through key e.
            var parameter = "e=" + this.ddlEmp.SelectedValue;
            parameter = EncryptUtil.AesEncrypt(parameter);
            Response.Redirect(string.Format("View.aspx?{0}", parameter));
        }

        protected void btnEmp_Click(object sender, EventArgs e)
        {
            // Sends the user's role, encrypted, to the employee view.
            var parameter = EncryptUtil.AesEncrypt("role=" + this.Credential.Role);
            Response.Redirect(string.Format("EmpView.aspx?{0}", parameter));
        }

        /// <summary>
        /// btnAction's postbacks are handled in Page_Load by matching __EVENTTARGET, and this
        /// handler does nothing.
        /// </summary>
        protected void btnAction_Click(object sender, EventArgs e)
        {
        }

        protected void chkYearMonthDateRange_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkYearMonthDateRange.Checked)
            {
                this.lblYearMonthDateRange.Text = "Date Range";
                this.chkYearMonthDateRange.Text = "Untick for select year month";
                this.trYearMonth.Visible = false;
                this.trDateRange.Visible = true;
            }
            else
            {
                this.lblYearMonthDateRange.Text = "Year Month";
                this.chkYearMonthDateRange.Text = "Tick for select date range";
                this.trYearMonth.Visible = true;
                this.trDateRange.Visible = false;
            }

            // Always refills the pickers from the selected year and month, so switching to
            // date-range mode starts from that month's bounds.
            this.SetDateRange();
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetDateRange();
        }

        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetDateRange();
        }

        #endregion

        #region private method

        /// <summary>
        /// The emp role sees only itself, valued by LoginId; other roles get the employees
        /// EmpManager returns for the timesheet flow, sorted by name and valued by EMP_NO.
        /// </summary>
        private void FillDdlEmp()
        {
            this.ddlEmp.Items.Clear();
            if (Credential.Role == "emp")
            {
                var listItem = new ListItem() { Text = Credential.EmpName, Value = Credential.LoginId };
                this.ddlEmp.Items.Add(listItem);
            }
            else
            {
                QueryItem queryItem = new QueryItem();
                queryItem.Emp = new EmpItem();
                queryItem.FlowType = "timesheet";
                var managerEmp = new EmpManager(Credential);
                var dvEmp = managerEmp.GetByRole(queryItem).AsDataView();
                dvEmp.Sort = "EMP_NAME";
                foreach (DataRowView row in dvEmp)
                {
                    var listItem = new ListItem() { Value = row["EMP_NO"].ToTrim(), Text = row["EMP_NAME"].ToTrim() };
                    this.ddlEmp.Items.Add(listItem);
                }
            }

            // Preselects the employee from request key e only when that value is in the list;
            // otherwise the first item stays selected.
            if (!string.IsNullOrEmpty(RequestKeys["e"]) && this.ddlEmp.Items.FindByValue(RequestKeys["e"]) != null)
            {
                this.ddlEmp.Items.FindByValue(RequestKeys["e"]).Selected = true;
            }
        }

        private void FillDdlStatus()
        {
            this.ddlStatus.Items.Clear();
            this.ddlStatus.Items.Add("All");
            this.ddlStatus.Items.Add("Blank");
            this.ddlStatus.Items.Add(PendingText);
            this.ddlStatus.Items.Add(ApprovedText);
            this.ddlStatus.Items.Add(RejectedText);
            // A status value that is not one of the five options makes the SelectedValue setter
            // throw.
            if (RequestKeys["status"] != null &&
                !string.IsNullOrEmpty(RequestKeys["status"]))
            {
                this.ddlStatus.SelectedValue = RequestKeys["status"];
            }
        }

        /// <summary>
        /// Lists four years ending at the sign-in year: a sign-in year Y gives Y-3 through Y. The
        /// sign-in year is then selected.
        /// </summary>
        private void FillDdlYear()
        {
            var year = SignInToken.Year.ToInt();
            var yearTo = SignInToken.Year.ToInt();
            var year2 = 3;
            this.ddlYear.Items.Clear();
            for (var i = year - year2; i <= yearTo; i++)
            {
                this.ddlYear.Items.Add(i.ToString());
            }

            if (this.ddlYear.Items.FindByValue(SignInToken.Year) != null)
            {
                this.ddlYear.Items.FindByValue(SignInToken.Year).Selected = true;
            }
        }

        /// <summary>
        /// Values are zero-padded, so month 3 becomes "03" and matches the padded sign-in month
        /// used for selection.
        /// </summary>
        private void FillDdlMonth()
        {
            this.ddlMonth.Items.Clear();
            for (var i = 1; i <= 12; i++)
            {
                this.ddlMonth.Items.Add(i.ToString().PadLeft(2, '0'));
            }

            var month = SignInToken.Month.ToString().PadLeft(2, '0');

            if (this.ddlMonth.Items.FindByValue(month) != null)
            {
                this.ddlMonth.Items.FindByValue(month).Selected = true;
            }
        }

        private void InitControls()
        {
            // Hides the employee selector for the emp role or when the request key trans is
            // Approve.
            if (Credential.Role == "emp" || RequestKeys["trans"] == "Approve")
            {
                divEmp.Style.Add("display", "none");
            }
            if (Credential.Role == "sup" || Credential.Role == "hr")
            {
                btnEmp.Visible = true;
            }

            if (CanApprove)
            {
                chkAll.Visible = true;
                btnApprove.Visible = true;
                btnReject.Visible = true;
            }
            else
            {
                chkAll.Visible = false;
                btnApprove.Visible = false;
                btnReject.Visible = false;
            }
        }

        /// <summary>
        /// Fills the pickers with the first and last day of the selected month. The last day is the
        /// first of the next month minus one day, so month 02 of a leap year ends on 29.
        /// </summary>
        private void SetDateRange()
        {
            var year = this.ddlYear.SelectedValue.ToInt();
            var month = this.ddlMonth.SelectedValue.ToInt();

            var dateFrom = new DateTime(year, month, 1);

            var dateTo = new DateTime(year, month, 1);
            dateTo = dateTo.AddMonths(1);
            dateTo = dateTo.AddDays(-1);

            dpStartDate.Text = dateFrom.ToString("dd/MM/yyyy");
            dpEndDate.Text = dateTo.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Starts from the picker dates, but in year-month mode it replaces them with the selected
        /// month's bounds, so the pickers only matter in date-range mode.
        /// </summary>
        private void BindData()
        {
            var dateFrom = dpStartDate.Text.ToDateTime();
            var dateTo = dpEndDate.Text.ToDateTime();

            if (this.trYearMonth.Visible)
            {
                var year = this.ddlYear.SelectedValue.ToInt();
                var month = this.ddlMonth.SelectedValue.ToInt();

                dateFrom = new DateTime(year, month, 1);

                var nextMonth = new DateTime(year, month, 1);
                nextMonth = nextMonth.AddMonths(1);
                dateTo = nextMonth.AddDays(-1);
            }

            var userManager = new TimeSheetManager(Credential);
            // The status filter passes the selected text as-is, including the "All" and "Blank"
            // options.
            var data = userManager.Get(dateFrom, dateTo, ddlEmp.SelectedValue, this.ddlStatus.SelectedValue, "", false, null, null);
            var dv = data.AsDataView();

            // Newest rows come first.
            dv.Sort = "DATE desc";
            lvTimesheet.DataSource = dv;
            lvTimesheet.DataBind();

            // Counts the pending rows among every row the query returned for the current filters.
            var pendingRecordCount = data.AsEnumerable().Where(x => x["STATUS"].ToTrim() == PendingText).Count();
            this.lblPendingRecord.Text = pendingRecordCount.ToString();
        }

        /// <summary>
        /// Matches on lowercase substrings in the order pend, approve, reject; for example,
        /// "Approved" becomes the green label. Unmatched text is returned lowercased.
        /// </summary>
        public string SetTimeSheetApprovalStatus(string status)
        {
            status = status.ToLower();

            if (status.Contains("pend"))
            {
                return "<span class='label label-warning pull-right'>Pending</span>";
            }
            else if (status.Contains("approve"))
            {
                return "<span class='label label-success pull-right'>Approved</span>";
            }
            else if (status.Contains("reject"))
            {
                return "<span class='label label-danger pull-right'>Rejected</span>";
            }

            return status;
        }

        private void Action(string action, string sortBy = null)
        {
            // Search and Sort do nothing here, because the PreRender rebind already applies the
            // filters.
            if (!action.Equals("Search", StringComparison.CurrentCultureIgnoreCase) && !action.Equals("Sort", StringComparison.CurrentCultureIgnoreCase))
            {
                // Collects the hdId value of each checked row; this assumes every list item
                // contains both chkRow and hdId.
                var ids = lvTimesheet.Items.Cast<ListViewItem>()
                                          .Select(item => new { item, cb = (HtmlInputCheckBox)item.FindControl("chkRow") })
                                          .Where(a => a.cb.Checked)
                                          .Select(a => (HtmlInputHidden)a.item.FindControl("hdId")).Select(hid => hid.Value).ToList();

                if (ids.Any())
                {
                    foreach (var key in ids)
                    {
                        // The switch is case-sensitive: only exactly "approve" or "reject" call
                        // the service, once per id, and rejections carry an empty reason.
                        switch (action)
                        {
                            case "approve":
                                Service.Approve(this.AuthToken, key.ToInt());
                                break;
                            case "reject":
                                Service.Reject(this.AuthToken, key.ToInt(), string.Empty);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty input shows "--:--"; otherwise the time is shown in 24-hour HH:mm.
        /// </summary>
        public string FormatTiming(string time)
        {
            if (string.IsNullOrEmpty(time))
            {
                return "--:--";
            }

            return time.ToDateTime().ToString("HH:mm");
        }

        /// <summary>
        /// Null shift codes and descriptions become empty strings, so the code comparison in
        /// ItemDataBound never sees null. The cached list goes into ViewState, so ShiftViewItem
        /// must be serializable.
        /// </summary>
        private IEnumerable<ShiftViewItem> GetShifts()
        {
            if (this.ViewState[ViewStateShift] != null)
            {
                return this.ViewState[ViewStateShift] as List<ShiftViewItem>;
            }
            else
            {
                var models = Service.GetShifts(AuthToken).Select(m => new ShiftViewItem
                {
                    Shift = m.Shift ?? string.Empty,
                    ShiftDescription = m.ShiftDescription ?? string.Empty,
                    TimeIn = m.TimeIn,
                    TimeOut = m.TimeOut
                }).ToList();

                this.ViewState[ViewStateShift] = models;
                return models;
            }
        }

        #endregion

        /// <summary>
        /// Static because the static web method has no page instance. Each access builds a new
        /// token from the session SignInToken, adds the client's REMOTE_ADDR, and throws "Session
        /// timeout." when the session has none.
        /// </summary>
        private static CredentialToken CredentialToken
        {
            get
            {
                var token = System.Web.HttpContext.Current.Session["SignInToken"] as SignInToken;
                if (token == null)
                {
                    throw new Exception("Session timeout.");
                }
                var cr = new CredentialToken();
                cr.Company = token.Company;
                cr.LoginId = token.LoginId;
                cr.EmpNo = token.EmpNo;
                cr.EmpName = token.EmpName;
                cr.Role = token.Role;
                cr.Period = token.Period;
                cr.Module = "TimeSheet";
                cr.DbType = token.DbType;
                cr.Ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                cr.SolutionName = token.SolutionName;
                cr.Language = token.Language;
                return cr;
            }
        }

        /// <summary>
        /// The true argument enables session state, which CredentialToken needs; without it, every
        /// call would fail on the session lookup.
        /// </summary>
        [WebMethod(true)]
        public static string LoadDetails(int id)
        {
            var html = new System.Text.StringBuilder();
            var tsService = new TimeSheetService();
            // Comma-joined credential string in the order company, login id, emp no, role, period,
            // module.
            var ct = string.Format("{0},{1},{2},{3},{4},{5}",
                CredentialToken.Company, CredentialToken.LoginId,
                CredentialToken.EmpNo, CredentialToken.Role, CredentialToken.Period, "TimeSheet");
            var columns = tsService.GetTimeSheetJson(ct, id, CredentialToken != null ? CredentialToken.Role : string.Empty, "LIST");

            var colView = new List<ColumnItem>();

            if (columns.Any())
            {
                // Every column except SHOWDATE becomes one block whose text and value are
                // HTML-encoded.
                colView.AddRange(columns.Where(result => result.Column != "SHOWDATE").Select
                    (result => new ColumnItem
                    {
                        Column = result.Column,
                        Text = result.Text,
                        Value = result.Value
                    }));

                if (colView.Any())
                {
                    html.Append("<div class='panel panel-default' > \n");
                    html.Append(" <div class='panel-body' > \n");
                    foreach (var c in colView)
                    {
                        html.Append("       <div class='padding-5'>" + HttpUtility.HtmlEncode(c.Text) + "           <p class='text-muted'> " + HttpUtility.HtmlEncode(c.Value) + "</p>       </div>");

                    }

                    html.Append(" </div> \n");
                    html.Append("</div> \n");
                }
            }
            // When no columns came back, the result is "No Record. ".
            if (string.IsNullOrEmpty(html.ToString().Trim()))
            {
                html.Append("No Record. ");
            }
            return html.ToString();
        }
    }
}
