/*
 * Lets users in the emp, sup, entry or hr roles record clock in and out entries for one or more
 * checked employees on a chosen date, optionally with job, activity and task codes plus location
 * and coordinates. The first load sets the date and time from the configured time zone, fills the
 * code dropdowns and binds the employee list with each person's journal times. Postbacks raised
 * for btnAction carry a JSON ActionItem in __EVENTARGUMENT, which goes to ProcessTimesheetAction.
 * FillDdlJobNo must run before the activity and task fills, because those filter by the selected
 * job and set the flags that decide whether the job dropdown posts back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Base;
using static Lorrerex.Shared.Resource;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public class Scan : MobileBasePage
    {
        /// <summary>
        /// ViewState key under which DtJournal keeps the journal table for the selected date.
        /// </summary>
        private const string VsJournal = "VsJournal";

        /// <summary>
        /// Set by FillDdlActivityNo when any activity code has a MapCode. Plain fields start false
        /// on each request, so the flag is rebuilt by every fill.
        /// </summary>
        public bool ChangeActivityNo;
        public bool ChangeTaskNo;

        protected HiddenField hidLatitude;
        protected HiddenField hidLongitude;
        protected HiddenField hidCurrentTiming;
        protected Button btnAction;
        protected LinkButton btnRefresh;
        protected Label lblMap;
        protected HtmlGenericControl divMap;
        protected HtmlGenericControl divLocation;
        protected Label lblLocation;
        protected HiddenField hidLocation;
        protected Lorrerex.Web.Controls.UiDatePicker udpDate;
        protected TextBox txtTime;
        protected Label lblNotice;
        protected Label lblStatus;
        protected RadioButtonList rbtnStatus;
        protected HtmlGenericControl divJobNo;
        protected Label lblJobNo;
        protected DropDownList ddlJobNo;
        protected HtmlGenericControl divActivityNo;
        protected Label lblActivityNo;
        protected DropDownList ddlActivityNo;
        protected HtmlGenericControl divTaskNo;
        protected Label lblTaskNo;
        protected DropDownList ddlTaskNo;
        protected Label lblDate;
        protected ListView lvEmployee;
        protected LinkButton btnSubmit;
        protected LinkButton btnClear;

        /// <summary>
        /// Written by BindData and read row by row in lvEmployee_ItemDataBound; kept in ViewState
        /// so the table round-trips with the page.
        /// </summary>
        private DataTable DtJournal
        {
            get { return (DataTable)ViewState[VsJournal]; }
            set { ViewState[VsJournal] = value; }
        }

        /// <summary>
        /// Compares the role case-insensitively against the same four roles that InitControls
        /// accepts with exact case.
        /// </summary>
        public bool CanSubmit
        {
            get
            {
                return base.SignInToken.Role.ToLower().Equals("emp") ||
                       base.SignInToken.Role.ToLower().Equals("sup") ||
                       base.SignInToken.Role.ToLower().Equals("entry") ||
                       base.SignInToken.Role.ToLower().Equals("hr");
            }
        }

        /// <summary>
        /// Returns the token's map key when one is set, otherwise the fixed default literal.
        /// </summary>
        public string GetApiKey()
        {
            string key = "YOUR_MAPS_API_KEY";
            if (!string.IsNullOrEmpty(TimeSheetToken.MapApiKey))
            {
                key = TimeSheetToken.MapApiKey;
            }
            return key;
        }

        /// <summary>
        /// Fetched from the service on first access only, then cached in ViewState under "MAPITEM",
        /// so later postbacks reuse the stored list.
        /// </summary>
        public List<MapItem> Location
        {
            get
            {
                if (ViewState["MAPITEM"] == null)
                {
                    ViewState.Add("MAPITEM", Service.GetMapItem(AuthToken));
                }
                return (List<MapItem>)ViewState["MAPITEM"];
            }
        }

        /// <summary>
        /// Job entry appears only when ImportJob is "1" and HideJob is not "1"; the activity and
        /// task checks also require their code key.
        /// </summary>
        public bool ShowJobNo
        {
            get { return TimeSheetToken.ImportJob == "1" && TimeSheetToken.HideJob != "1"; }
        }

        public bool ShowActivityNo
        {
            get { return TimeSheetToken.ImportJob == "1" && !string.IsNullOrEmpty(TimeSheetToken.ActivityNoKey) && TimeSheetToken.HideJob != "1"; }
        }

        public bool ShowTaskNo
        {
            get { return TimeSheetToken.ImportJob == "1" && !string.IsNullOrEmpty(TimeSheetToken.TaskNoKey) && TimeSheetToken.HideJob != "1"; }
        }

        public bool IsEmp
        {
            get { return base.SignInToken.Role.ToLower().Equals("emp"); }
        }

        /// <summary>
        /// Not kept in ViewState, so every request starts at "EmpNo" unless a Sort action in that
        /// same request changes it.
        /// </summary>
        public string Sort { get; set; } = "EmpNo";

        #region events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Stamps the render time; the next postback reads it back to measure how long the
                // page stayed open.
                hidCurrentTiming.Value = DateTime.Now.ToString();
                this.InitControls();
                FillDdlJobNo();
                FillDdlActivityNo();
                FillDdlTaskNo();
                // Set after the fills, because FillDdlActivityNo and FillDdlTaskNo are what set
                // the two Change flags.
                ddlJobNo.AutoPostBack = ChangeActivityNo || ChangeTaskNo;
                ddlJobNo.Attributes["onchange"] = ddlJobNo.AutoPostBack ? "ShowBlockUI();" : "";
                this.BindData();
            }
            else
            {
                // The posted stamp must be read before it is overwritten with the new render time.
                var postedTiming = hidCurrentTiming.Value;
                hidCurrentTiming.Value = DateTime.Now.ToString();
                // Only postbacks aimed at btnAction are treated as actions; dropdown and date
                // changes go through their own handlers.
                if (Request.Form["__EVENTTARGET"] == btnAction.ClientID)
                {
                    var serializer = new JavaScriptSerializer();
                    var json = Request.Form["__EVENTARGUMENT"];
                    var item = serializer.Deserialize<ActionItem>(json);
                    // The stale-page check runs only for exact "submit" from the emp role when
                    // RefreshMap is set. Example: RefreshMap "00:05:00" and a page posted six
                    // minutes after render gives 6 ≥ 5, so the error shows. A RefreshMap that
                    // fails to parse leaves limitDate at zero, so every such submit is stopped.
                    if (item.Action.Equals("Submit".ToLower()) && !string.IsNullOrEmpty(TimeSheetToken.RefreshMap) && IsEmp)
                    {
                        TimeSpan limitDate = TimeSpan.Zero;
                        TimeSpan currentDate = DateTime.Now.Subtract(postedTiming.ToDateTime());
                        TimeSpan.TryParse(TimeSheetToken.RefreshMap, out limitDate);
                        if (currentDate >= limitDate)
                        {
                            // Returning here skips ProcessTimesheetAction, so nothing is saved and
                            // the inputs are not reset.
                            Page.ClientScript.RegisterStartupScript(this.GetType(), "CallRefreshError", string.Format("showError('{0}');", TimeSheetToken.RefreshMapText.ToTrim()), true);
                            return;
                        }
                    }
                    ProcessTimesheetAction(item.Action, item.SortBy);
                }
            }
        }

        /// <summary>
        /// Rebuilds the dependent lists for the new job and recomputes AutoPostBack, since the
        /// Change flags are derived again on every request.
        /// </summary>
        protected void ddlJobNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillDdlActivityNo();
            FillDdlTaskNo();
            ddlJobNo.AutoPostBack = ChangeActivityNo || ChangeTaskNo;
            ddlJobNo.Attributes["onchange"] = ddlJobNo.AutoPostBack ? "ShowBlockUI();" : "";
        }

        /// <summary>
        /// A new date updates the label and rebinds, which reloads the journal for that date.
        /// </summary>
        protected void udpDate_DateChanged(object sender, Lorrerex.Web.Controls.DateChangedEventArgs e)
        {
            lblDate.Text = udpDate.CalendarDate.ToString("dd/MM/yyyy");
            BindData();
        }

        /// <summary>
        /// Rebinds on every request with the current Sort. This runs after the action handling, so
        /// the list shows the latest journal and ordering; checkbox states are read before this
        /// point.
        /// </summary>
        protected void lvEmployee_PreRender(object sender, EventArgs e)
        {
            BindData(Sort);
        }

        protected void lvEmployee_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var ent = (EmpEntity)e.Item.DataItem;

                var lbl = (Label)e.Item.FindControl("lblEmp");
                if (lbl != null)
                {
                    lbl.Text = ent.EmpName + " [" + ent.EmpNo + "]";
                }

                var lblTime = (Label)e.Item.FindControl("lblTime");
                if (lblTime != null)
                {
                    // Takes DtJournal rows whose trimmed EMP_NO equals the employee's number and
                    // formats each one as an optional "IN_OUT:" prefix plus the HH:mm time in an
                    // orange span. Example: rows In 08:00 and Out 17:30 give "In:<span
                    // class='orange'>08:00</span> Out:<span class='orange'>17:30</span>". A blank
                    // IN_OUT gives null, which concatenates as an empty string.
                    var items = DtJournal.AsEnumerable().Where(dr => dr.Field<string>("EMP_NO").ToTrim() == ent.EmpNo)
                        .Select(dr => (dr.Field<string>("IN_OUT") == null || string.IsNullOrEmpty(dr.Field<string>("IN_OUT").Trim()) ? null : dr.Field<string>("IN_OUT").Trim() + ":") + "<span class='orange'>" + dr.Field<DateTime>("DATE_TIME").ToString("HH:mm") + "</span>");
                    lblTime.Text = string.Join(" ", items);
                }

                var hyp = (HyperLink)e.Item.FindControl("hplItem");
                if (hyp != null)
                {
                    // Builds the date (yyyy-MM-dd), employee, name, batch and role into one query
                    // string. The whole string is passed through EncryptUtil.AesEncrypt and placed
                    // after "?" for ScanEdit.aspx.
                    var q = "date=" + udpDate.CalendarDate.ToString("yyyy-MM-dd") + "&empno=" + ent.EmpNo + "&empname=" + ent.EmpName + "&batchno=" + ent.BatchNo + "&role=" + (SignInToken == null ? "" : SignInToken.Role);
                    hyp.NavigateUrl = "ScanEdit.aspx?" + EncryptUtil.AesEncrypt(q);
                }
            }
        }
        #endregion

        #region methods

        private void InitControls()
        {
            // Current wall time in the token's zone; FindSystemTimeZoneById throws if the id is
            // not a known system zone.
            var utc = DateTime.UtcNow;
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeSheetToken.TimeZone);
            var cTime = TimeZoneInfo.ConvertTimeFromUtc(utc, timeZone);

            //Set current time
            udpDate.CalendarDate = cTime.Date;
            txtTime.Text = cTime.ToString("HH:mm");

            // Employees cannot change the time; this check uses exact case, unlike CanSubmit.
            if (base.SignInToken.Role == "emp")
            {
                txtTime.Enabled = false;
            }
            lblDate.Text = udpDate.CalendarDate.ToString("dd/MM/yyyy");
            lblNotice.Visible = base.SignInToken.Role == "emp";

            #region display behaviour from token

            // Any role outside the four hides the whole page output, although Page_Load still
            // continues.
            switch (base.SignInToken.Role)
            {
                case "emp":
                case "sup":
                case "entry":
                case "hr":
                    break;
                default:
                    Page.Visible = false; //prevent user not in role
                    break;
            }

            // The Clear button is shown only when MobileInOutClear is "1"; otherwise it keeps its
            // markup setting.
            if (TimeSheetToken.MobileInOutClear == "1")
            {
                btnClear.Visible = true;
            }

            // HideMap hides the map and location blocks with CSS and renames the heading.
            if (TimeSheetToken.HideMap == "1")
            {
                divMap.Style.Add("display", "none");
                divLocation.Style.Add("display", "none");
                lblMap.Text = "Clock In Out";
            }

            #endregion display behaviour from token
        }

        /// <summary>
        /// Get items from database, apply sorting, and bind data to list items
        /// </summary>
        private void BindData(string sortBy = null)
        {
            // Reloads the journal, then keeps the first employee per EmpNo. A null or empty sortBy
            // keeps service order, "EmpNo" sorts by number, and any other value sorts by name.
            DtJournal = Service.GetJournals(base.AuthToken, udpDate.CalendarDate);
            var employees =
                Service.GetEmployees(base.AuthToken, "timesheet")
                       .GroupBy(o => o.EmpNo)
                       .Select(g => g.First()).ToList();

            if (!string.IsNullOrEmpty(sortBy))
            {
                if (sortBy == "EmpNo")
                {
                    employees = employees.OrderBy(o => o.EmpNo).ToList();
                }
                else
                {
                    employees = employees.OrderBy(o => o.EmpName).ToList();
                }
            }

            lvEmployee.DataSource = employees;
            lvEmployee.DataBind();
        }

        /// <summary>
        /// Called only on first load, so items are appended without clearing; ViewState keeps them
        /// on later postbacks. The code key defaults to "CST".
        /// </summary>
        private void FillDdlJobNo()
        {
            this.divJobNo.Visible = ShowJobNo;

            string key = !string.IsNullOrEmpty(TimeSheetToken.JobNoKey) ? TimeSheetToken.JobNoKey : "CST";
            var codes = Service.GetCodes(AuthToken, key, TimeSheetToken.JobNoActive).ToList();
            // Sorts by description when JobNoDesc is "1" or when {code} sits after {desc} in the
            // format. Example: "{desc} - {code}" sorts by description. Because IndexOf returns -1
            // for a missing {desc}, a format of "{code}" alone (0 > -1) also sorts by description.
            // Otherwise the service order stays.
            if (TimeSheetToken.JobNoDesc == "1")
            {
                codes = codes.OrderBy(e => e.Description).ToList();
            }
            else if (!string.IsNullOrEmpty(TimeSheetToken.JobNoDisplayFormat) && TimeSheetToken.JobNoDisplayFormat.IndexOf("{code}") > TimeSheetToken.JobNoDisplayFormat.IndexOf("{desc}"))
            {
                codes = codes.OrderBy(e => e.Description).ToList();
            }

            // The blank first entry is the "no selection" value that the In validation treats as
            // missing.
            ddlJobNo.Items.Add("");
            string displayFormat = string.Empty;
            if (!string.IsNullOrEmpty(TimeSheetToken.JobNoDisplayFormat))
            {
                displayFormat = TimeSheetToken.JobNoDisplayFormat;
            }
            else
            {
                // With no format set, items show either the description or the code alone.
                displayFormat = TimeSheetToken.JobNoDesc == "1" ? "{desc}" : "{code}";
            }
            foreach (var ent in codes)
            {
                // The value is always the code, and the text fills the placeholders. Example:
                // format "{code} - {desc}" with code "J01" and description "Site A" gives "J01 -
                // Site A".
                var li = new ListItem()
                    {
                        Value = ent.Code,
                        Text = displayFormat.Replace("{code}",ent.Code).Replace("{desc}",ent.Description)
                    };
                ddlJobNo.Items.Add(li);
            }
        }

        /// <summary>
        /// Clears and rebuilds on each call, since it also runs on job change. If any code has a
        /// MapCode, the list depends on the job: only codes whose MapCode equals the selected job
        /// are shown, none if no job is chosen, and ChangeActivityNo is set. If no code has a
        /// MapCode, every code is shown.
        /// </summary>
        private void FillDdlActivityNo()
        {
            this.divActivityNo.Visible = ShowActivityNo;

            if (ShowActivityNo)
            {
                ddlActivityNo.Items.Clear();
                ddlActivityNo.Items.Add("");
                var codes = Service.GetCodes(AuthToken, TimeSheetToken.ActivityNoKey, "").ToList();
                if (codes.Any(ent => !string.IsNullOrEmpty(ent.MapCode)))
                {
                    ChangeActivityNo = true;
                    if (!string.IsNullOrEmpty(ddlJobNo.SelectedValue))
                    {
                        codes = codes.Where(ent => ent.MapCode == ddlJobNo.SelectedValue).ToList();
                    }
                    else
                    {
                        codes.Clear();
                    }
                }
                foreach (var ent in codes)
                {
                    var li = new ListItem()
                    {
                        Value = ent.Code,
                        Text = TimeSheetToken.ActivityNoDesc == "1" ? ent.Description : ent.Code
                    };
                    ddlActivityNo.Items.Add(li);
                }
            }
        }

        /// <summary>
        /// Follows the same rules as the activity list, using TaskNoKey, TaskNoDesc and
        /// ChangeTaskNo.
        /// </summary>
        private void FillDdlTaskNo()
        {
            this.divTaskNo.Visible = ShowTaskNo;

            if (ShowTaskNo)
            {
                ddlTaskNo.Items.Clear();
                ddlTaskNo.Items.Add("");
                var codes = Service.GetCodes(AuthToken, TimeSheetToken.TaskNoKey, "").ToList();
                if (codes.Any(ent => !string.IsNullOrEmpty(ent.MapCode)))
                {
                    ChangeTaskNo = true;
                    if (!string.IsNullOrEmpty(ddlJobNo.SelectedValue))
                    {
                        codes = codes.Where(ent => ent.MapCode == ddlJobNo.SelectedValue).ToList();
                    }
                    else
                    {
                        codes.Clear();
                    }
                }
                foreach (var ent in codes)
                {
                    var li = new ListItem()
                    {
                        Value = ent.Code,
                        Text = TimeSheetToken.TaskNoDesc == "1" ? ent.Description : ent.Code
                    };
                    ddlTaskNo.Items.Add(li);
                }
            }
        }

        #endregion

        #region action

        /// <summary>
        /// "Search" only resets the inputs, and "Sort" stores sortBy (default "EmpNo") for the
        /// PreRender rebind. Every other action goes through validation and the per-employee loop.
        /// </summary>
        private void ProcessTimesheetAction(string action, string sortBy = null)
        {
            if (!action.Equals("Search", StringComparison.CurrentCultureIgnoreCase))
            {
                if (action.Equals("Sort", StringComparison.CurrentCultureIgnoreCase))
                {
                    //reapply sorting
                    Sort = sortBy ?? "EmpNo";
                }
                else
                {
                    if (action.Equals("Submit", StringComparison.CurrentCultureIgnoreCase))
                    {
                        //do filter ipaddress
                        var isAccept = true;
                        var inOutIP = TimeSheetToken.InOutIp;
                        var ip = HttpContext.Current.Request.UserHostAddress;
                        if (!string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(inOutIP))
                        {
                            foreach (var s in ip.Split(','))
                            {
                                isAccept = inOutIP.Split(',').Contains(s.Trim());
                                if (!isAccept)
                                {
                                    break;
                                }
                            }
                        }
                        // Local requests pass even when the filter rejects them.
                        if (!isAccept && !HttpContext.Current.Request.IsLocal)
                        {
                            Page.ClientScript.RegisterStartupScript(this.GetType(), "CallShowError", "showError('Not allowed to submit using this IP.');geolocateUser();", true);
                            return;
                        }
                    }
                    // Codes are required only for "In" and only for fields that are shown; "Out"
                    // needs none.
                    if (rbtnStatus.SelectedValue == "In")
                    {
                        if (ShowJobNo && string.IsNullOrEmpty(ddlJobNo.SelectedValue))
                        {
                            Prompt(string.Format(Messages.Alert.RequireInput, "Job No"));
                            return;
                        }
                        if (ShowActivityNo && string.IsNullOrEmpty(ddlActivityNo.SelectedValue))
                        {
                            Prompt(string.Format(Messages.Alert.RequireInput, "Activity No"));
                            return;
                        }
                        if (ShowTaskNo && string.IsNullOrEmpty(ddlTaskNo.SelectedValue))
                        {
                            Prompt(string.Format(Messages.Alert.RequireInput, "Task No"));
                            return;
                        }
                    }
                    //Check for any checked
                    var checkedItem =
                        lvEmployee.Items.Cast<ListViewItem>()
                                  .Select(item => new {item, cb = (CheckBox) item.FindControl("chkRow")})
                                  .Where(a => a.cb.Checked)
                                  .Select(a => (HiddenField) a.item.FindControl("hidEmpNo"))
                                  .Select(lbl => lbl.Value)
                                  .ToList();
                    // EmpNo values come from hidEmpNo in rows whose chkRow is checked. With none
                    // checked, the method returns without a message or input reset.
                    if (checkedItem.Count == 0)
                    {
                        return;
                    }
                    var errors = new List<string>();
                    foreach (var empNo in checkedItem)
                    {
                        // Every checked employee gets the same inputs; Date uses
                        // ToShortDateString, so its format follows the current culture.
                        var item = new ScanItem()
                            {
                                EmpNo = empNo,
                                InOut = rbtnStatus.SelectedValue,
                                Date = udpDate.CalendarDate.ToShortDateString(),
                                Time = txtTime.Text,
                                Location = hidLocation.Value,
                                Latitude = hidLatitude.Value,
                                Longitude = hidLongitude.Value,

                                JobNo = ddlJobNo.SelectedValue,
                                ActivityNo = ddlActivityNo.SelectedValue,
                                TaskNo = ddlTaskNo.SelectedValue,

                                ShowJobNo = ShowJobNo,
                                ShowActivityNo = ShowActivityNo,
                                ShowTaskNo = ShowTaskNo,
                                Timezone = TimeSheetToken.TimeZone,
                            };
                        // The switch is case-sensitive. Exact "submit" calls Service.Scan and
                        // records a negative result as a failure, and "clear" calls Service.Clear
                        // for that employee and date without checking the result.
                        switch (action)
                        {
                            case "submit":
                                var i = Service.Scan(AuthToken, item);
                                if (i < 0)
                                {
                                    errors.Add(item.EmpNo);
                                }
                                break;
                            case "clear":
                                Service.Clear(AuthToken, empNo, udpDate.CalendarDate);
                                break;
                        }

                    }
                    //Prompt message
                    if (errors.Any())
                    {
                        // Lists the failed employee numbers, e.g. "Fail to update record.
                        // (E01,E03)".
                        Prompt("Fail to update record. (" + string.Join(",", errors) + ")");
                    }
                    else
                    {
                        Prompt("Record has been updated.");
                    }
                    BindData(Sort);
                }
            }
            //reset input
            if (ddlJobNo.Items.Count > 0)        ddlJobNo.SelectedIndex = 0;
            // Dropdowns return to their blank first entry after every action that did not return
            // early, including Search and Sort.
            if (ddlActivityNo.Items.Count > 0)   ddlActivityNo.SelectedIndex = 0;
            if (ddlTaskNo.Items.Count > 0)       ddlTaskNo.SelectedIndex = 0;
            // Refreshes the time box to the current time in the configured zone, as InitControls
            // does.
            var utc = DateTime.UtcNow;
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeSheetToken.TimeZone);
            var cTime = TimeZoneInfo.ConvertTimeFromUtc(utc, timeZone);
            txtTime.Text = cTime.ToString("HH:mm");
        }
        #endregion
    }
}
