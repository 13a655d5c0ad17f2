/*
 * Runs a mobile timesheet page that lists one day's timesheet rows, filtered by status, and lets
 * supervisors and HR approve or reject the rows they tick. The first request fills the date,
 * employee and status controls. Later postbacks aimed at btnAction carry a JSON action that is
 * applied to the checked rows in Page_Load. The list is then rebound in PreRender, so the grid and
 * the pending count already show the new statuses. Each bound row gets its hours labels worked out
 * from hidden fields, using a shift list cached in ViewState. A static page method separately
 * returns an HTML detail panel for one record, using the session sign-in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base;
using Lorrerex.Solution.TimeSheet.Web.Base.Service;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    using System.Collections.Generic;
    using System.Text;
    using System.Web.Services;

    /// <summary>
    /// The emp view.
    /// </summary>
    public partial class EmpView : MobileBasePage
    {
        #region Constants

        /// <summary>
        ///     Approved text in token.
        /// </summary>
        private const string ApprovedText = "Approved";

        /// <summary>
        ///     Pending text in token.
        /// </summary>
        private const string PendingText = "Pending";

        /// <summary>
        ///     Rejected text in token.
        /// </summary>
        private const string RejectedText = "Rejected";

        /// <summary>
        /// The view state shift.
        /// </summary>
        private const string ViewStateShift = "ViewStateShift";

        #endregion

        #region Properties

        /// <summary>
        ///     Gets SearchDate.
        /// </summary>
        public DateTime? SearchDate
        {
            // Expects "txtDate" in year-month-day order split by '-', e.g. "2023-07-15" gives year
            // 2023, month 7, day 15; a missing or empty value yields null.
            get
            {
                string sDate = this.Request["txtDate"];
                if (!string.IsNullOrEmpty(sDate))
                {
                    var arr = sDate.Split('-');

                    return new DateTime(arr[0].ToInt(), arr[1].ToInt(), arr[2].ToInt());
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether can approve.
        /// </summary>
        public bool CanApprove
        {
            // Role matching ignores case, so "SUP", "Sup" and "hr" all qualify; every other role,
            // including "emp", cannot approve.
            get
            {
                return Credential.Role.Equals("sup", StringComparison.CurrentCultureIgnoreCase)
                       || Credential.Role.Equals("hr", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        #endregion

        /// <summary>
        ///     Page load event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, so the browser never lets the date box be typed into and the
            // value comes only from the picker.
            this.dpDate.TextBox.Attributes.Add("readonly", "readonly");

            // Controls are filled only on the first request; on postbacks they keep their posted
            // values.
            if (!this.Page.IsPostBack)
            {
                this.InitControls();

                this.FillDdlEmp();
                this.FillDdlStatus();
            }
            else
            {
                // The client raises the postback with btnAction's ClientID as the event target and
                // a JSON ActionItem as the argument, so this branch runs only for that button's
                // client call.
                if (this.Request.Form["__EVENTTARGET"] == this.btnAction.ClientID)
                {
                    var javaScript = new JavaScriptSerializer();
                    string str = this.Request.Form["__EVENTARGUMENT"];
                    ActionItem ai = javaScript.Deserialize<ActionItem>(str);

                    // Runs before PreRender, so BindData afterwards shows the statuses this action
                    // has just changed.
                    this.Action(ai.Action, ai.SortBy);
                }
            }
        }

        #region Methods

        /// <summary>
        /// The fill ddl emp.
        /// </summary>
        private void FillDdlEmp()
        {
            this.ddlEmp.Items.Clear();

            // This is an exact, case-sensitive match, unlike CanApprove, so only a role of exactly
            // "emp" sees just itself.
            if (Credential.Role == "emp")
            {

                ListItem li = new ListItem
                {
                    Text = Credential.EmpName,
                    Value = Credential.LoginId
                };
                this.ddlEmp.Items.Add(li);
                return;
            }

            // Non-employees get the list of employees the manager returns for the "timesheet"
            // flow, sorted by name for the dropdown.
            var q = new QueryItem { Emp = new EmpItem(), FlowType = "timesheet" };

            var dv = new EmpManager(this.Credential).GetByRole(q).AsDataView();
            dv.Sort = "EMP_NAME";

            foreach (DataRowView drv in dv)
            {
                // Values are employee numbers here, while the single employee entry above uses
                // LoginId as its value.
                ListItem li = new ListItem { Value = drv["EMP_NO"].ToTrim(), Text = drv["EMP_NAME"].ToTrim() };
                this.ddlEmp.Items.Add(li);
            }
        }

        /// <summary>
        /// The fill ddl status.
        /// </summary>
        private void FillDdlStatus()
        {
            this.ddlStatus.Items.Clear();

            this.ddlStatus.Items.Add("All");
            this.ddlStatus.Items.Add("Blank");
            this.ddlStatus.Items.Add(PendingText);
            this.ddlStatus.Items.Add(ApprovedText);
            this.ddlStatus.Items.Add(RejectedText);

            // The requested status must equal one of the five items added above, or setting
            // SelectedValue makes ASP.NET throw.
            if (RequestKeys["status"] != null && (!string.IsNullOrEmpty(RequestKeys["status"])))
            {
                this.ddlStatus.SelectedValue = RequestKeys["status"];
            }
        }

        /// <summary>
        /// The init controls.
        /// </summary>
        private void InitControls()
        {
            // Defaults the picker to today in day/month/year form; BindData later reads this text
            // back as the search date.
            this.dpDate.Text = DateTime.Now.Date.ToString("dd/MM/yyyy");
            // The employee filter is hidden for plain employees and when the page is opened with
            // trans=Approve.
            if (Credential.Role == "emp" || RequestKeys["trans"] == "Approve")
            {
                this.divEmp.Style.Add("display", "none");
            }

            // The select-all box and the approve and reject buttons follow CanApprove.
            if (this.CanApprove)
            {
                this.chkAll.Visible = true;

                this.btnApprove.Visible = true;
                this.btnReject.Visible = true;
            }
            else
            {
                this.chkAll.Visible = false;

                this.btnApprove.Visible = false;
                this.btnReject.Visible = false;
            }
        }

        /// <summary>The bind data.</summary>
        private void BindData()
        {
            var m = new TimeSheetManager(this.Credential);
            var shifts = new DataTable();

            // The picker date is passed as both range bounds, so exactly one day is fetched,
            // filtered by the selected status text.
            shifts = m.Get(
                this.dpDate.Text.ToDateTime(),
                this.dpDate.Text.ToDateTime(),
                ",",
                this.ddlStatus.SelectedValue,
                string.Empty,
                false,
                null,
                null);
            var dv = shifts.AsDataView();
            dv.Sort = "EMP_ALIAS";

            this.lvTimesheet.DataSource = dv;
            this.lvTimesheet.DataBind();

            // Counts rows whose trimmed STATUS equals "Pending" exactly, e.g. statuses Pending,
            // Approved, Pending give a count of 2.
            var pendingCount = shifts.AsEnumerable().Where(x => x["STATUS"].ToTrim() == PendingText).Count();
            this.lblPendingRecord.Text = pendingCount.ToString();
        }

        /// <summary>
        /// The set time sheet approval status.
        /// </summary>
        /// <param name="status">
        /// The status.
        /// </param>
        /// <returns>
        /// The set time sheet approval status.
        /// </returns>
        public string SetTimeSheetApprovalStatus(string status)
        {
            // Lowercasing first makes the substring checks case-insensitive; they run in the order
            // pend, approve, reject, and the first match wins.
            status = status.ToLower();

            if (status.Contains("pend"))
            {
                return "<span class='label label-warning pull-right'>Pending</span>";
            }

            // "Approved" lowercases to "approved", which contains "approve", so it gets the green
            // label.
            if (status.Contains("approve"))
            {
                return "<span class='label label-success pull-right'>Approved</span>";
            }

            if (status.Contains("reject"))
            {
                return "<span class='label label-danger pull-right'>Rejected</span>";
            }

            // Any other status is shown as its lowercased text, HTML-encoded, e.g. "Blank" becomes
            // "blank".
            return HttpUtility.HtmlEncode(status);
        }

        /// <summary>
        /// The action.
        /// </summary>
        /// <param name="action">
        /// The action.
        /// </param>
        /// <param name="sortBy">
        /// The sort by.
        /// </param>
        private void Action(string action, string sortBy = null)
        {
            // Search and Sort fall through with no work, and the PreRender rebind alone refreshes
            // the list for them.
            if (!action.Equals("Search", StringComparison.CurrentCultureIgnoreCase)
                && !action.Equals("Sort", StringComparison.CurrentCultureIgnoreCase))
            {
                // Reads the rows restored from the postback, before the PreRender rebind, and
                // collects the hdId value of every row whose chkRow box is ticked.
                var checkHids = this.lvTimesheet.Items.Cast<ListViewItem>().Select(
                        item => new { item, cb = item.FindControl("chkRow") as HtmlInputCheckBox })
                        .Where(a => a.cb.Checked)
                        .Select(a => a.item.FindControl("hdId") as HtmlInputHidden).Select(hid => hid.Value)
                        .ToList();

                if (checkHids.Any())
                {
                    foreach (string sid in checkHids)
                    {
                        // The case labels are compared case-sensitively, so only the exact
                        // lowercase "approve" or "reject" calls the service; other text does
                        // nothing.
                        switch (action)
                        {
                            case "approve":
                                this.Service.Approve(this.AuthToken, sid.ToInt());
                                break;
                            case "reject":
                                // Rejections are sent with an empty reason.
                                this.Service.Reject(this.AuthToken, sid.ToInt(), string.Empty);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty input shows a "--:--" placeholder; otherwise the value is parsed and shown as
        /// 24-hour hours and minutes, e.g. 14:05.
        /// </summary>
        public string FormatTiming(string time)
        {
            if (string.IsNullOrEmpty(time))
            return "--:--";

            return time.ToDateTime().ToString("HH:mm");
        }

        /// <summary>
        /// The shift list is fetched from the service once per page and then served from ViewState
        /// on later calls and postbacks.
        /// </summary>
        private IEnumerable<ShiftViewItem> GetShifts()
        {
            if (this.ViewState[ViewStateShift] != null)
            {
                return (this.ViewState[ViewStateShift] as List<ShiftViewItem>);
            }

            // Null shift codes and descriptions become empty strings.
            var shifts = this.Service.GetShifts(this.AuthToken).Select(m => new ShiftViewItem
            {
                Shift = m.Shift ?? string.Empty,
                ShiftDescription = m.ShiftDescription ?? string.Empty,
                TimeIn = m.TimeIn,
                TimeOut = m.TimeOut,
            }).ToList();

            // Storing the list in ViewState is why ShiftViewItem is marked Serializable.
            this.ViewState[ViewStateShift] = shifts;

            return shifts;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The lv timesheet_ pre render.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        public void lvTimesheet_PreRender(object sender, EventArgs e)
        {
            // Rebinding here, rather than in Page_Load, lets the postback Action run first and
            // gives the date and status controls their posted values.
            this.BindData();
        }

        protected void lvTimesheet_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var hd = e.Item.FindControl("hdId") as HtmlInputHidden;
                if (hd != null)
                {
                    // The row's shift code comes from hdShift and is matched against the cached
                    // list; when nothing matches, lblShift keeps its template text.
                    var hdShift = e.Item.FindControl("hdShift") as HtmlInputHidden;

                    var shift = hdShift.Value;
                    var lblShift = e.Item.FindControl("lblShift") as Label;
                    if (lblShift != null)
                    {
                        IEnumerable<ShiftViewItem> shifts = this.GetShifts();
                        if (shifts != null)
                        {
                            var s = shifts.FirstOrDefault(m => m.Shift == shift);
                            if (s != null)
                            {
                                lblShift.Text = string.Format("{0}", s.Shift);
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

                // Blank hidden fields count as zero hours.
                double ltHrs = 0;
                if (!string.IsNullOrEmpty(hdLtHrs.Value))
                {
                    ltHrs = hdLtHrs.Value.ToDouble();
                }

                double utHrs = 0;
                if (!string.IsNullOrEmpty(hdUtHrs.Value))
                {
                    utHrs = hdUtHrs.Value.ToDouble();
                }

                // Overtime is the sum of the three OT fields, e.g. 1, 0.5 and blank give 1.5.
                double otHrs = 0;
                if (!string.IsNullOrEmpty(hdOt1.Value))
                {
                    otHrs = hdOt1.Value.ToDouble();
                }

                if (!string.IsNullOrEmpty(hdOt2.Value))
                {
                    otHrs += hdOt2.Value.ToDouble();
                }

                if (!string.IsNullOrEmpty(hdOt3.Value))
                {
                    otHrs += hdOt3.Value.ToDouble();
                }

                // Late plus undertime hours are shown as a red deduction, e.g. 0.5 late and 0.25
                // under gives "-0.75".
                if (ltHrs + utHrs > 0)
                {
                    lblHrs1.Text = string.Format("-{0:0.00}", ltHrs + utHrs);
                    lblHrs1.Style.Add("color", "red");
                }
                else
                {
                    // With no deduction, the label gets a run of spacing entities instead of a
                    // number.
                    lblHrs1.Text = "&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp";
                }
                
                // Only a positive overtime total is shown, e.g. "+1.50" in green; otherwise
                // lblHrs2 keeps its template text.
                if (otHrs > 0)
                {
                    lblHrs2.Text = string.Format("+{0:0.00}", otHrs);
                    lblHrs2.Style.Add("color", "green");
                }

                var chkRow = e.Item.FindControl("chkRow") as HtmlInputCheckBox;

                // Row checkboxes are hidden for users who cannot approve, which matches the hidden
                // approve and reject buttons.
                if (chkRow != null && (!this.CanApprove))
                {
                    chkRow.Visible = false;
                }
            }
        }
        #endregion
        #region Delegates

        /// <summary>
        /// The btn day_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnDay_Click(object sender, EventArgs e)
        {
            // The role is passed in AES-encrypted form as the whole query string.
            string qryStr = EncryptUtil.AesEncrypt("role=" + this.Credential.Role);
            this.Response.Redirect(string.Format("Daily.aspx?{0}", qryStr));
        }

        /// <summary>
        /// The btn list_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnList_Click(object sender, EventArgs e)
        {
            string qryStr = EncryptUtil.AesEncrypt("role=" + this.Credential.Role);
            // This goes to View.aspx, the same target as btnEmp.
            this.Response.Redirect(string.Format("View.aspx?{0}", qryStr));
        }

        /// <summary>
        /// The btn emp_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnEmp_Click(object sender, EventArgs e)
        {
            string qryStr = EncryptUtil.AesEncrypt("role=" + this.Credential.Role);
            this.Response.Redirect(string.Format("View.aspx?{0}", qryStr));
        }

        /// <summary>
        /// The btn action_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnAction_Click(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Each read builds a new token from the session SignInToken and throws "Session timeout."
        /// when there is none, so every reference to this property rereads the session.
        /// </summary>
        private static CredentialToken CredentialToken
        {
            get
            {
                var signInToken = HttpContext.Current.Session["SignInToken"] as SignInToken;

                if (signInToken == null)
                {
                    throw new Exception("Session timeout.");
                }

                var token = new CredentialToken
                           {
                               Company = signInToken.Company,
                               LoginId = signInToken.LoginId,
                               EmpNo = signInToken.EmpNo,
                               EmpName = signInToken.EmpName,
                               Role = signInToken.Role,
                               Period = signInToken.Period,
                               Module = "TimeSheet"
                           };
                ((Lorrerex.Shared.Tokens.CredentialToken)token).DbType = signInToken.DbType;
                // The caller's address is taken from the current request, not from the sign-in
                // token.
                token.Ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                token.SolutionName = signInToken.SolutionName;
                token.Language = signInToken.Language;
                return token;
            }
        }

        /// <summary>
        /// Passing true enables session state for this page method, which CredentialToken needs in
        /// order to read the SignInToken.
        /// </summary>
        [WebMethod(true)]
        public static string LoadDetails(int id)
        {
            var s = new StringBuilder();

            var svc = new TimeSheetService();

            // Builds the service credential as six comma-separated fields: company, login,
            // employee number, role, period and the fixed module name.
            var cred = string.Format(
                    "{0},{1},{2},{3},{4},{5}",
                    CredentialToken.Company,
                    CredentialToken.LoginId,
                    CredentialToken.EmpNo,
                    CredentialToken.Role,
                    CredentialToken.Period,
                    "TimeSheet");

            var cols = svc.GetTimeSheetJson(cred, id, CredentialToken != null ? CredentialToken.Role : string.Empty, "LIST");

            var items = new List<ColumnItem>();
            if (cols.Any())
            {
                // Every column except SHOWDATE is copied into the panel.
                items.AddRange(cols
                    .Where(result => result.Column != "SHOWDATE")
                    .Select(
                        result => new ColumnItem
                        {
                            Column = result.Column,
                            Text = result.Text,
                            Value = result.Value
                        })
                        );

                if (items.Any())
                {
                    s.Append("<div class='panel panel-default' > \n");
                    s.Append(" <div class='panel-body' > \n");

                    foreach (var item in items)
                    {
                        // Both the label and the value are HTML-encoded before being wrapped in
                        // markup.
                        s.Append("       <div class='padding-5'>" + HttpUtility.HtmlEncode(item.Text) + "           <p class='text-muted'> " + HttpUtility.HtmlEncode(item.Value) + "</p>       </div>");
                    }

                    s.Append(" </div> \n");
                    s.Append("</div> \n");
                }
            }

            // When the service returned no columns, or only SHOWDATE, the builder is still empty
            // and the caller gets "No Record. " instead.
            if (string.IsNullOrEmpty(s.ToString().Trim()))
            {
                s.Append("No Record. ");
            }


            return s.ToString();
        }
    }

    /// <summary>
    /// Holds one cached shift; marked serializable so instances can be kept in ViewState between
    /// postbacks.
    /// </summary>
    [Serializable]
    public class ShiftViewItem
    {
        public string Shift { get; set; }

        public string ShiftDescription { get; set; }

        public TimeSpan? TimeIn { get; set; }

        public TimeSpan? TimeOut { get; set; }
    }
}
