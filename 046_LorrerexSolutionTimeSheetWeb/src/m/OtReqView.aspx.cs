/*
 * Shows a mobile list of overtime requisitions for one employee, filtered by date range and
 * status, and lets the signed-in role withdraw, approve or reject the rows it checks. On the first
 * request the date range and employee list are filled; on a postback aimed at btnAction, a JSON
 * argument names an action that is applied to the checked rows. The list is rebound in the list
 * view's PreRender handler, which runs after Page_Load, so it reflects any action just taken.
 * Supervisors see a pending row only when they are its next approver. A static web method returns
 * one record's fields as an HTML panel, using the session's sign-in token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Script.Serialization;

using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public class OtReqView : MobileBasePage
    {
        #region Constant

        /// <summary>
        /// Status words used in two ways: GetStatusColor checks whether a status contains them
        /// (case-sensitive), and BindData compares the trimmed status for exact equality with
        /// PendingText.
        /// </summary>
        private const string ApprovedText = "Approved";
        private const string PendingText = "Pending";
        private const string RejectedText = "Rejected";
        
        #endregion Constant

        #region Controls
        protected Label lblTitle;
        protected HiddenField hidSelectedEmp;
        protected Button btnAction;
        protected HtmlGenericControl divSwitch;
        protected LinkButton btnDay;
        protected LinkButton btnList;
        protected HtmlGenericControl divEmp;
        protected Label lblEmployee;
        protected DropDownList ddlEmployee;
        protected Label lblDateRange;
        protected Lorrerex.Web.Controls.UiDatePicker dpStartDate;
        protected Lorrerex.Web.Controls.UiDatePicker dpEndDate;
        protected Label lblStatus;
        protected DropDownList ddlStatus;
        protected HtmlInputCheckBox chkAll;
        protected Label lblPendingRecord;
        protected ListView lvOtReq;
        protected LinkButton btnWithdraw;
        protected LinkButton btnApprove;
        protected LinkButton btnReject;
        #endregion Controls

        #region Property
        /// <summary>
        /// True for the entry, hr and sup roles and false for any other role, such as emp. The two
        /// checks overlap for hr, which passes both.
        /// </summary>
        public bool IsValidAction
        {
            get
            {
                var val = false;
                if (Credential.Role == "entry" || Credential.Role == "hr")
                {
                    val = true;
                }

                if (Credential.Role == "sup" || Credential.Role == "hr")
                {
                    val = true;
                }

                return val;
            }
        }
        #endregion

        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
            // Applied on every request, postbacks included, so dates can only be set through the
            // picker and not typed in.
            this.dpStartDate.TextBox.Attributes.Add("readonly", "readonly"); this.dpEndDate.TextBox.Attributes.Add("readonly", "readonly");
            if (!this.Page.IsPostBack)
            {
                this.InitControls();
                this.FillDdlEmployee();
            }
            else 
            {
                // Client script raises a postback whose target is btnAction's client id and whose
                // argument is JSON for an ActionItem with Action and SortBy. Action needs a
                // non-null Action string.
                if (this.Request.Form["__EVENTTARGET"] == this.btnAction.ClientID)
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    string eventArgument = this.Request.Form["__EVENTARGUMENT"];
                    ActionItem action = js.Deserialize<ActionItem>(eventArgument);

                    this.Action(action.Action, action.SortBy);
                }
            }
        }

        /// <summary>
        /// Runs on every request, the first one included. Because it runs after Page_Load, the list
        /// shows the state left by any approve, reject or withdraw.
        /// </summary>
        public void lvOtReq_PreRender(object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void lvOtReq_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
        }
        #endregion Page Events

        #region Control Events
        protected void btnDay_Click(object sender, EventArgs e)
        {
            // The role is AES-encrypted into the query string of the daily view. btnList sends the
            // same query to this page, which reloads it with fresh controls.
            string pulParams = EncryptUtil.AesEncrypt("role=" + Credential.Role);
            this.Response.Redirect(string.Format("OtReqDaily.aspx?{0}", pulParams));
        }

        protected void btnList_Click(object sender, EventArgs e)
        {
            string pulParams = EncryptUtil.AesEncrypt("role=" + Credential.Role);
            this.Response.Redirect(string.Format("OtReqView.aspx?{0}", pulParams));
        }

        protected void btnAction_Click(object sender, EventArgs e) 
        {
        }
        #endregion Control Events

        #region Private function
        private void FillDdlEmployee()
        {
            this.ddlEmployee.Items.Clear();
            // Employees come back sorted by name, with the name as text and EmpNo as value.
            // Clearing the list first means the items are never duplicated.
            foreach (var emp in this.Service.GetEmployees(this.AuthToken, "otreq").OrderBy(e => e.EmpName))
            {
                var item = new ListItem
                {
                    Text = emp.EmpName,
                    Value = emp.EmpNo
                };

                this.ddlEmployee.Items.Add(item);
            }

            // Preselects the employee from the empno request key. When no item has that value,
            // FindByValue gives null, IndexOf gives -1, and no item is set explicitly.
            if (!string.IsNullOrEmpty(this.RequestKeys["empno"]))
            {
                this.ddlEmployee.SelectedIndex = this.ddlEmployee.Items.IndexOf(this.ddlEmployee.Items.FindByValue(this.RequestKeys["empno"].Trim()));
            }
        }

        private void InitControls()
        {
            // The default range covers the credential's whole month. For Month 2 of a leap year,
            // the start is the 1st, and one month later minus a day gives the 29th. Both dates are
            // written in the current culture's short date format.
            DateTime sysDate = new DateTime(Credential.Year.ToInt(), Credential.Month.ToInt(), 1);
            this.dpStartDate.Text = sysDate.ToShortDateString();
            this.dpEndDate.Text = sysDate.AddMonths(1).AddDays(-1).ToShortDateString();

            // Entry gets withdraw, sup gets approve and reject, and hr meets both conditions and
            // gets all three. The select-all box appears for any of these roles.
            if (Credential.Role == "entry" || Credential.Role == "hr")
            {
                this.chkAll.Visible = true;
                this.btnWithdraw.Visible = true;
            }

            if (Credential.Role == "sup" || Credential.Role == "hr")
            {
                this.chkAll.Visible = true;
                this.btnApprove.Visible = true;
                this.btnReject.Visible = true;
            }
        }

        /// <summary>
        /// Returns the first three letters of the English DayOfWeek name, so a Saturday gives
        /// "Sat". Text that cannot be parsed, null included, gives an empty string.
        /// </summary>
        public string DateToDay(string date)
        {
            string val;
            try
            {
                val = DateTime.Parse(date).DayOfWeek.ToString().Substring(0, 3);
            }
            catch
            {
                val = "";
            }
            return val;
        }

        /// <summary>
        /// Takes the output of DateToDay and compares without regard to case. Only Sat and Sun get
        /// the weekend class.
        /// </summary>
        public string GetWeekdayColor(string weekday)
        {
            if (weekday == null) { return string.Empty; }
            if (weekday.Equals("Sat", StringComparison.CurrentCultureIgnoreCase) || weekday.Equals("Sun", StringComparison.CurrentCultureIgnoreCase)) { return "timesheet-weekend"; }

            return string.Empty;
        }

        /// <summary>
        /// Pending is tested before the other two, so a status containing both Pending and another
        /// word gets the pending class.
        /// </summary>
        public string GetStatusColor(string status) 
        {
            if (status == null) { return string.Empty; }

            if (status.Contains(PendingText))
            {
                return "timesheet-pending";
            }
            else if (status.Contains(ApprovedText))
            {
                return "timesheet-approved";
            }
            else if (status.Contains(RejectedText))
            {
                return "timesheet-rejected";
            }

            return string.Empty;
        }

        /// <summary>
        /// Empty or null input shows the placeholder; any other value is converted and shown on a
        /// 24-hour clock, for example 18:30.
        /// </summary>
        public string FormatTiming(string time) {
            if (string.IsNullOrEmpty(time)) { return "--:--"; }

            return time.ToDateTime().ToString("HH:mm");
        }

        /// <summary>
        /// The list is hidden first, so it stays hidden when no employee is selected or no records
        /// come back.
        /// </summary>
        private void BindData()
        {

            this.lvOtReq.Visible = false;
            this.hidSelectedEmp.Value = ddlEmployee.SelectedValue.Trim();

            // SelectedValue is an empty string when the list has no items, so the Trim above it
            // does not fail.
            if (string.IsNullOrEmpty(this.ddlEmployee.SelectedValue)) { return; }

            var param = new OtReqParam
            {
                Query =
                {
                    EmpNo = this.ddlEmployee.SelectedValue.Trim(),
                    GreaterEqualDate = this.dpStartDate.CalendarDate,
                    LesserEqualDate = this.dpEndDate.CalendarDate,
                }
            };

            // Filters on the status chosen in the drop-down and orders the results by date.
            param.Query.Status = this.ddlStatus.SelectedValue.Trim();
            param.OrderBy = OtReqParam.OrderBys.Date;

            var records = this.Service.GetExistOtRequisition(this.AuthToken, param);
            // Only for supervisors: the approval level to act on is Level + 1, with null counted
            // as 0. So Level 1 selects Sup2, and a level above 4 leaves SupId empty.
            if (records != null && records.Any() && base.SignInToken.Role == "sup")
            {
                var rec = new List<OtReqEntity>();
                foreach (var result in records)
                {
                    int level = result.Level.GetValueOrDefault() + 1;
                    String SupId = "";
                    switch (level)
                    {
                        case 1:
                            SupId = result.Sup1.Trim();
                            break;
                        case 2:
                            SupId = result.Sup2.Trim();
                            break;
                        case 3:
                            SupId = result.Sup3.Trim();
                            break;
                        case 4:
                            SupId = result.Sup4.Trim();
                            break;
                        default:
                            break;
                    }

                    if (result.Status.Trim() == PendingText && SupId.Equals(base.SignInToken.UserId.Trim())) //append only the request existing in this supervisor app
                    {
                        rec.Add(result);
                    }
                    else if (result.Status.Trim() != PendingText) //append rest of the request whose status already updated though its not following existing supervisor
                    {
                        rec.Add(result);
                    }
                }
                // What remains is every non-pending record plus the pending ones whose next
                // approver is this user.
                records = rec;
            }

            if (records != null && records.Any())
            {

                // Counted after the supervisor filtering, so the pending total matches the rows
                // actually shown.
                int pendingCount = 0;

                if (records.ToList().Count > 0)
                {
                    pendingCount = records.ToList().Where(a => a.Status.Trim() == PendingText).Count();                   
                }
                
                this.lblPendingRecord.Text = pendingCount.ToString();
                // The controls inside the items only exist after DataBind, so the loop below has
                // to follow it.
                this.lvOtReq.DataSource = records;
                this.lvOtReq.DataBind();
                this.lvOtReq.Visible = true;

                // Shifts are fetched once per bind and shared by all rows.
                var shifts = this.Service.GetShifts(this.AuthToken).ToList();

                foreach (ListViewDataItem item in this.lvOtReq.Items)
                {
                    var hidShift = (HiddenField)item.FindControl("hidShift");
                    var hidWorkGroup = (HiddenField)item.FindControl("hidWorkGroup");
                    var lblShift = (Label)item.FindControl("lblShift");
                    var hidDate = (HiddenField)item.FindControl("hidDate");
                    var hdId = (HtmlInputHidden)item.FindControl("hdId");
                    var hidStatus = (HiddenField)item.FindControl("hidStatus");
                    var chkRow = (HtmlInputCheckBox)item.FindControl("chkRow");

                    // Supervisors get a disabled checkbox on rows that are not pending, so only
                    // pending rows can be approved or rejected. For emp the checkbox is hidden
                    // entirely.
                    if (base.SignInToken.Role == "sup")
                    {
                        if (hidStatus.Value.Trim().Equals(PendingText) == false) { chkRow.Disabled = true; }
                    }
                    else if (base.SignInToken.Role == "emp") { chkRow.Visible = false; }

                    // The shift code is replaced by its description only when the CalShiftDesc
                    // flag is "1". A shift is matched on both work group and shift code. A blank
                    // description falls back to the code, and with no match the label keeps its
                    // template value.
                    if (TimeSheetToken.CalShiftDesc == "1" && shifts.Any())
                    {
                        var shift = shifts.Find(x => x.WorkGroup.Trim() == hidWorkGroup.Value.Trim() && x.Shift == hidShift.Value.Trim());
                        if (shift != null)
                        {
                            string shiftdesc = shift.ShiftDescription.Trim();
                            if (string.IsNullOrEmpty(shiftdesc)) { shiftdesc = hidShift.Value.Trim(); }
                            lblShift.Text = shiftdesc;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Matches on lowercased substrings, so "Pending Sup" gives the warning label. Any status
        /// that matches none of them is returned lowercased, without a label.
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

        /// <summary>
        /// Search and Sort call no service here; the list refreshes only because BindData rebinds
        /// with the current filters at PreRender. The switch below compares the exact lowercase
        /// strings, while the test above ignores case. Any other action value does nothing.
        /// </summary>
        private void Action(string action, string sortBy = null)
        {
            if (action.Equals("Search", StringComparison.CurrentCultureIgnoreCase) || action.Equals("Sort", StringComparison.CurrentCultureIgnoreCase)) { return; }

            // Reads the rows as they were rendered on the previous request, because the rebind
            // happens later, at PreRender. Each checked chkRow yields the value of the hdId in the
            // same row.
            var idList = lvOtReq.Items.Cast<ListViewItem>().Select(item => new { item, cb = (HtmlInputCheckBox)item.FindControl("chkRow") })
                                .Where(a => a.cb.Checked).Select(a => (HtmlInputHidden)a.item.FindControl("hdId")).Select(hid => hid.Value).ToList();

            if (!idList.Any()) { return; }
            switch (action)
            {
                case "approve":
                    this.Service.ApproveOtReq(this.AuthToken, TimeSheetToken.OtReqMail, idList);
                    break;
                case "reject":
                    this.Service.RejectOtReq(this.AuthToken, TimeSheetToken.OtReqMail, idList);
                    break;
                case "withdraw":
                    this.Service.WithdrawOtReq(this.AuthToken, TimeSheetToken.OtReqMail, idList);
                    break;
            }
        }
        #endregion Private function

        #region Mobile : Chart        

        /// <summary>
        /// Builds a new token from the session's SignInToken on every read, and throws "Session
        /// timeout." when the session has none. LoadDetails reads it several times per call.
        /// </summary>
        private static Lorrerex.Solution.Shared.Tokens.CredentialToken CredentialToken
        {
            get
            {
                var sigInToken = HttpContext.Current.Session["SignInToken"] as SignInToken;
                if (sigInToken == null) { throw new Exception("Session timeout."); }

                var credential = new Lorrerex.Solution.Shared.Tokens.CredentialToken
                {
                    Company = sigInToken.Company,
                    LoginId = sigInToken.LoginId,
                    EmpName = sigInToken.EmpName,
                    EmpNo = sigInToken.EmpNo,
                    Role = sigInToken.Role,
                    Period = sigInToken.Period,
                    Module = "TimeSheet",
                    DbType = sigInToken.DbType,
                    Ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                    SolutionName = sigInToken.SolutionName,
                    Language = sigInToken.Language
                };

                return credential;
            }
        }


        /// <summary>
        /// rawParams must split on '%' into exactly three parts: the record id, a mode, and a date.
        /// Any other count returns an empty string, as does any exception. A run with no matching
        /// record instead returns "No Record. ".
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string LoadDetails(string rawParams)
        {
            var sb = new StringBuilder();
            try
            { 
                var paramsList = rawParams.Split('%');
                if (paramsList.Length != 3) { return ""; }

                int id = int.Parse(paramsList[0]);
                string mode = paramsList[1];
                string field = paramsList[2];

                var service = new Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService();
                // Joins the credential fields into one comma-separated string, with "TimeSheet" as
                // the last field.
                var credential = string.Format("{0},{1},{2},{3},{4},{5}", CredentialToken.Company, CredentialToken.LoginId, CredentialToken.EmpNo, CredentialToken.Role, CredentialToken.Period, "TimeSheet");
                var date = DateTime.Parse(field);
                var jObj = service.GetOtRequisitionJson(credential, mode, date, "", CredentialToken != null ? CredentialToken.Role : string.Empty, CredentialToken != null ? CredentialToken.UserId : string.Empty);
                if (jObj != null && jObj.Count > 0)
                {
                    foreach (var entry in jObj)
                    {
                        JavaScriptSerializer js = new JavaScriptSerializer();
                        // Each entry's value is a JSON object. Its id is compared as text with the
                        // parsed id, so "007" in rawParams becomes 7 and matches a record id of
                        // "7".
                        dynamic res = js.Deserialize<dynamic>(entry.Value);

                        //res["id"] record id
                        if (((string)res["id"].ToString()).Trim().Equals(id.ToString()))
                        {
                            // The record's fields are nested under the same key as the entry
                            // itself. Each field becomes one item, with its name used as the
                            // display text. A null field value makes ToString throw, which ends in
                            // the empty-string return.
                            var collArr = (Dictionary<string, object>)res[entry.Key];
                            var arr = collArr.Select((column, index)
                                    => new ColumnItem
                                    {
                                        Column = column.Key,
                                        Text = column.Key,
                                        Value = column.Value.ToString()
                                    }).ToList();

                            if (arr.Any())
                            {
                                sb.Append("<div class='panel panel-default' > \n");
                                sb.Append(" <div class='panel-body' > \n");
                                foreach (var detail in arr)
                                {
                                    // Both the name and the value are HTML-encoded, so their
                                    // content renders as text and not as markup.
                                    sb.Append("       <div class='padding-5'>" + HttpUtility.HtmlEncode(detail.Text) + "           <p class='text-muted'> " + HttpUtility.HtmlEncode(detail.Value) + "</p>       </div>");                                  
                                }               
                                sb.Append(" </div> \n");
                                sb.Append("</div> \n");
                            }
                        }
                    }
                }

            }
            catch
            {
                return "";
            }

            // When nothing was produced, for example because no record matched, the caller gets
            // the "No Record. " text instead of empty output.
            if (string.IsNullOrEmpty(sb.ToString().Trim())) { sb.Append("No Record. "); }
            return sb.ToString();
        }

        #endregion

    }
}
