/*
 * Serves the job-sheet page, which splits one timesheet's hours across job rows and keeps the
 * working rows in a session-held DataTable between postbacks. BindData loads the timesheet and its
 * job rows, fills the grid and the summary row, and calls CompareHours to decide whether the job
 * columns add up to the timesheet figures. GetEditable then combines that result with role,
 * approval-status and lock-date rules to enable or hide the buttons, so it must run after any
 * binding in the same request. Save replaces every stored job row of the timesheet with the cached
 * rows, converting displayed descriptions back to codes first, and may update the timesheet
 * status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;
using EmpProsHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpProsHandler;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseJobSheet : Core.BasePage
    {
        protected Button btnSave;
        protected Button btnAverage;
        protected Button btnCopy;
        protected Button btnUpdate;
        protected Button btnClear;
        /// <summary>
        /// On a postback aimed at btnUpdate, a value of "1" makes Page_Load run the save instead of
        /// a rebind; btnSave_Click resets it to empty.
        /// </summary>
        protected HiddenField hidSave;
        /// <summary>
        /// Holds the status written by BindData so GetEditable can read it on later postbacks, when
        /// BindData may not have run.
        /// </summary>
        protected HiddenField hidStatus;
        protected HtmlGenericControl fsCopy;
        
        protected Controls.Grid.JobSheetGrid jobsheetGrid;

        protected Label valEmpNo;
        protected Label valDate;

        protected Label lblMessage;
        protected Label lblMessageCopy;

        protected Literal litLabel;
        protected Literal litHours;


        /// <summary>
        /// Per-request flag that starts false. Only CompareHours sets it true, when every visible
        /// total tallies, and GetEditable ANDs it with the role and status checks.
        /// </summary>
        private bool _isEditable;

        protected bool CanCopy
        {
            get
            {
                // "%2c" is a URL-encoded comma, so "5%2c7" splits into "5" and "7" and returns
                // true. A single entry counts only when its ToInt() value is not zero.
                var rows = RequestKeys["ids"].Replace("%2c", ",").Split(',').ToList();
                if (rows.Count() > 1) return true;
                return rows[0].ToInt() != 0 ? true : false;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            lblMessage.Text = "";
            // Registers postback script for btnUpdate. The grid gets btnUpdate.ClientID as its
            // PostbackTriggerId, so grid postbacks arrive with that __EVENTTARGET and are handled
            // below.
            ClientScript.GetPostBackEventReference(btnUpdate, string.Empty);

            if (!IsPostBack)
            {
                // Drops rows cached from a previous visit so BindData reloads them from the
                // database and caches the fresh table.
                Session.Remove("CacheJobSheet");
                BindData(true);
                GetFlows();
            }
            else if (Request.Params["__EVENTTARGET"] == btnUpdate.ClientID)
            {
                if (hidSave.Value == "1") btnSave_Click(sender, e);
                else BindData();
            }

            // Runs on every request after any binding above, because it reads valEmpNo, hidStatus
            // and _isEditable as they stand now. On postbacks that did not bind, _isEditable is
            // still false at this point.
            GetEditable();
        }
        protected void btnClear_Click(object sender, EventArgs e)
        {

        }
        protected void btnUpdate_Click(object sender, EventArgs e)
        {

        }
        protected void btnAverage_Click(object sender, EventArgs e)
        {
            // Without cached rows there is nothing to average, so the click is ignored.
            if (Session["CacheJobSheet"] == null) return;

            var dt = (DataTable)Session["CacheJobSheet"];
            var mgrTimesheet = new TimeSheetManager(Credential);
            var timesheet = mgrTimesheet.GetEntity(RequestKeys["id"].ToIntNull(), null);
            if (timesheet == null) return;

            // The averaged table replaces the cache and is rebound; nothing reaches the database
            // until Save.
            dt = new JobSheetManager(Credential).AverageHours(dt, timesheet);
            Session["CacheJobSheet"] = dt;
            BindData();
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Cleared first so a later btnUpdate postback is not treated as another save.
            hidSave.Value = "";

            var handler = new JobSheetHandler(Credential);
            var mgrTimesheet = new TimeSheetManager(Credential);

            string id = RequestKeys["id"];
            var timesheet = mgrTimesheet.GetEntity(id.ToIntNull(), null);
            if (timesheet == null)
            {
                lblMessage.Text = "Fail to save data.";
                return;
            }

            var dt = (DataTable) Session["CacheJobSheet"];
            if (dt == null)
            {
                lblMessage.Text = "Fail to save data.";
                return;
            }

            // Deletes every stored job row linked to this timesheet; the insert loop below re-adds
            // the cached rows, so a save replaces the whole set rather than merging. The checks
            // above run first, so a missing timesheet or cache leaves stored rows untouched.
            handler.Delete(new JobSheetEntity
            {
                Conditions = new ConditionItem[]
                {
                    new ConditionItem
                    {
                        Name = "LinkId",
                        Value = timesheet.Id
                    }
                }
            });

            // The cache is the same table instance that BindCodeDescription changed at first load,
            // so it holds display values. Job, activity and task columns are mapped from
            // descriptions back to codes before storing.
            dt = BindCodeDescription(dt, "DESC", "CODE");

            // When JobCalculate is "1", each day-rate component's hours are split over the rows in
            // proportion to each row's WK_HRS. The WorkHours check avoids dividing by zero, and
            // the row check avoids indexing an empty table.
            if (TimeSheetToken.JobCalculate == "1" && timesheet.WorkHours != 0 && dt.Rows.Count > 0)
            {
                foreach (var comp in timesheet.DayRate.Items)
                {
                    var total = 0d;
                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        dt.Rows[i][comp.Key] = Math.Round(comp.Value.Hour*(dt.Rows[i]["WK_HRS"].ToDouble()/
                                                                           timesheet.WorkHours), 4,
                                                          MidpointRounding.AwayFromZero);
                        total += dt.Rows[i][comp.Key].ToDouble();
                    }
                    // Rounding can leave the column sum off the component total, so the difference
                    // goes onto the last row. Example: 8 hours over WorkHours 9 with rows of 3, 3,
                    // 3 gives 2.6667 each, a total of 8.0001, and the last row becomes 2.6666.
                    if (!total.Equals(comp.Value.Hour))
                        dt.Rows[dt.Rows.Count - 1][comp.Key] = dt.Rows[dt.Rows.Count - 1][comp.Key].ToDouble() +
                                                                ((comp.Value.Hour) - (total));
                }

                // Same proportional split and remainder correction, applied to the public-holiday
                // components.
                foreach (var comp in timesheet.DayRate.PublicHoliday.Items)
                {
                    var total = 0d;
                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        dt.Rows[i][comp.Key] =
                            Math.Round(comp.Value.Hour * (dt.Rows[i]["WK_HRS"].ToDouble() / timesheet.WorkHours), 4, MidpointRounding.AwayFromZero);
                        total += dt.Rows[i][comp.Key].ToDouble();
                    }
                    if (!total.Equals(comp.Value.Hour))
                        dt.Rows[dt.Rows.Count - 1][comp.Key] = dt.Rows[dt.Rows.Count - 1][comp.Key].ToDouble() +
                                                                ((comp.Value.Hour) - (total));
                }
            }
            
            if (dt.Rows.Count == 1)
            {
                dt = new JobSheetManager(Credential).AverageHours(dt, timesheet);
            }

            handler.CheckJobAllowance(dt, timesheet);

            // Rows with an empty job number are skipped, so blank grid rows are never stored.
            var jobs = handler.ToEntities<JobSheetEntity>(dt);
            foreach (var job in jobs) if (!string.IsNullOrEmpty(job.JobNo)) handler.Insert(job);

            // Only an empty or Pending status changes. The "hr" role approves straight to
            // "Approved (A)" with approver stamps; any other role keeps it Pending and records the
            // modifier. Stamps use today's date with no time part.
            if (string.IsNullOrEmpty(timesheet.Status) || timesheet.Status == "Pending")
            {
                if (Credential.Role == "hr")
                {
                    timesheet.Status = "Approved (A)";
                    timesheet.ModifiedBy = Credential.UserId;
                    timesheet.ModifiedDate = DateTime.Now.Date;
                    timesheet.ApprovedBy = Credential.UserId;
                    timesheet.ApprovedDate = DateTime.Now.Date;
                }
                else
                {
                    timesheet.Status = "Pending";
                    timesheet.ModifiedBy = Credential.UserId;
                    timesheet.ModifiedDate = DateTime.Now.Date;
                }
                mgrTimesheet.Update(timesheet);
            }

            // Clearing the cache makes BindData(true) reload the saved rows from the database and
            // convert them for display again.
            Session.Remove("CacheJobSheet");

            lblMessage.Text = "Record has been saved.";

            BindData(true);
        }
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            var mgrJobSheet = new JobSheetManager(Credential);
            var mgrTimesheet = new TimeSheetManager(Credential);

            var currentId = RequestKeys["id"];

            // Keeps every listed id other than the current one and maps each to a timesheet
            // entity. The query is lazy, so the entities are loaded inside the foreach below.
            var timesheets = RequestKeys["ids"].Replace("%2c", ",").Split(',').ToList()
                .Where(o => o.All(b => o != currentId))
                .Select(id => mgrTimesheet.GetEntity(id.ToIntNull(), null));

            // Source rows come from the stored job sheet of the current timesheet, not from the
            // session cache, so unsaved grid changes are not copied.
            var curJobSheets = mgrTimesheet.GetEntity(currentId.ToIntNull(), null);
            if (curJobSheets == null)
            {
                return;
            }
            var p = new JobSheetParam();
            p.Query.LinkId = curJobSheets.Id;
            var curJobs = new JobSheetHandler(Credential).GetEntities<JobSheetEntity>(p);


            var jobs = curJobs.ToList(); 

            if(jobs.Count == 0)
            {
                return;
            }

                foreach (var timesheet in timesheets)
            {
                // Targets with no work, normal or public-holiday hours are skipped, much like the
                // rule in BindData that hides the grid for such timesheets.
                if (timesheet.WorkHours != 0 || timesheet.NormalHours != 0 || timesheet.PublicHoliday.Day != 0 || timesheet.PublicHoliday.Hours != 0)
                {
                mgrJobSheet.Copy(timesheet, jobs);
            }
            }

            // Rebinds from the current cache. The success message shows even when every target was
            // skipped.
            BindData();

            lblMessageCopy.Text = "Record has been copied.";
        }

        /// <summary>
        /// pageLoad true marks a fresh load from the database, which is when codes are converted to
        /// descriptions. Later rebinds use the cached table, which already holds converted values.
        /// </summary>
        private void BindData(bool pageLoad = false)
        {
            var mgrTimesheet = new TimeSheetManager(Credential);
            if (!string.IsNullOrEmpty(RequestKeys["id"]))
            {
                var timesheet = mgrTimesheet.GetEntity(RequestKeys["id"].ToIntNull(), null);

                if (timesheet != null)
                {
                    valEmpNo.Text = timesheet.EmpNo;
                    valDate.Text = timesheet.Date.Value.ToString("dd/MM/yyyy");
                    hidStatus.Value = timesheet.Status;

                    // A timesheet with no hours of any kind hides the grid and Save unless
                    // VerifyJob is "1"; binding still continues below.
                    if (timesheet.WorkHours == 0 && timesheet.NormalHours == 0 && timesheet.PublicHoliday.Day == 0 && timesheet.PublicHoliday.Hours == 0 && (TimeSheetToken.VerifyJob!="1"))
                    {
                        jobsheetGrid.Visible = false;
                        btnSave.Visible = false;
                        lblMessage.Text = "Not allowed to edit current record. No hours in timesheet.";
                    }

                    var p = new JobSheetParam();
                    p.Query.LinkId = timesheet.Id;
                    p.OrderBy = JobSheetParam.OrderBys.SeqNum;
                    var handler = new JobSheetHandler(Credential);
                    var layoutHandler = new LayoutHandler(Credential);
                    // Layout rows for the current role, with FIELD_NAME, DISPLAY_NAME, VISIBLE and
                    // SORT_NO, drive the grid columns, the tally check and the summary row.
                    var lys = layoutHandler.Get("", "", "", "jobsheet", SignInToken.Role);
                    var dt = handler.Get(p);
                    // The database rows are cached only when nothing is cached yet; otherwise the
                    // cached rows win, so changes survive rebinds until Save or a fresh load
                    // clears the entry.
                    if (Session["CacheJobSheet"] ==null)
                    {
                        Session["CacheJobSheet"] = dt;
                    }
                    else
                    {
                        dt = (DataTable)Session["CacheJobSheet"];                        
                    }
                    if (pageLoad)
                    {
                        // Changes the table in place, and it is the instance held in the session,
                        // so the cache now carries descriptions too.
                        dt = BindCodeDescription(dt, "CODE", "DESC");
                    }
                   
                    if (TimeSheetToken.Career == "1")
                    {
                        var handler2 = new EmpProsHandler(Credential);
                        handler2.Merge(dt, timesheet.EmpNo, timesheet.Date.ToDateTime(), timesheet.Date.ToDateTime(), "jobsheet");
                    }

                    var ds = new DataSet();
                    // The grid binds a copy, not the cached table instance.
                    ds.Tables.Add(dt.Copy());
                    jobsheetGrid.DataSource = ds;
                    jobsheetGrid.CurrentDate = timesheet.Date;
                    jobsheetGrid.CurrentEmpNo = timesheet.EmpNo;
                    jobsheetGrid.CurrentLinkId = timesheet.Id;
                    jobsheetGrid.Layout = lys;
                    jobsheetGrid.PostbackTriggerId = btnUpdate.ClientID;
                    CompareHours(timesheet, dt, lys);

                    // Picks the visible hour, overtime, allowance, day-rate, public-holiday and
                    // amount columns in SORT_NO order for the summary row above the grid.
                    var dv = new DataView(lys)
                             {
                                 RowFilter = "(FIELD_NAME like '%_HRS%' or FIELD_NAME like '%_OT%' or FIELD_NAME like '%_ALW%' or FIELD_NAME like '%_DR%' or FIELD_NAME like '%_PR%' or FIELD_NAME like '%_AMT%') and VISIBLE=1",
                                 Sort = "SORT_NO"
                             };
                    if (dv.Count > 0)
                    {
                        // Header and value cells come from the same sorted view, so the nth th
                        // cell always labels the nth td cell.
                        litLabel.Text = dv.Cast<DataRowView>().Aggregate("",
                            (current, drv) => current + "<th style='margin:0 !important;'>" + drv["DISPLAY_NAME"].ToTrim() + "</th>");
                        litHours.Text = dv.Cast<DataRowView>().Aggregate("",
                            (current, drv) => current + "<td>" + GetFieldValue(timesheet, drv["FIELD_NAME"].ToTrim()) +
                                              "</td>");
                    }
                }
            }
        }

        /// <summary>
        /// Compares the sum of each visible layout column with its timesheet total by exact
        /// equality and lists the DISPLAY_NAME of every mismatch. Example: WorkHours 8 with rows of
        /// WK_HRS 5 and 2 sums to 7, so that label is listed and _isEditable becomes false.
        /// </summary>
        private void CompareHours(TimeSheetEntity timeSheet, DataTable dt, DataTable layout)
        {
            var cant = new List<string>();

            // A field is checked only when the layout has it with VISIBLE "1"; hidden or absent
            // fields never block editing.
            if (layout.Select("FIELD_NAME='WK_HRS'").Any() && layout.Select("FIELD_NAME='WK_HRS'")[0]["VISIBLE"].ToTrim() == "1")
            {
                var hour = timeSheet.WorkHours;
                if (!hour.Equals(dt.Compute("sum(WK_HRS)", "").ToDouble()))
                    cant.Add(layout.Select("FIELD_NAME='WK_HRS'")[0]["DISPLAY_NAME"].ToTrim());
            }

            if (layout.Select("FIELD_NAME='NM_HRS'").Any() && layout.Select("FIELD_NAME='NM_HRS'")[0]["VISIBLE"].ToTrim() == "1")
            {
                var hour = timeSheet.NormalHours;
                if (!hour.Equals(dt.Compute("sum(NM_HRS)", "").ToDouble()))
                    cant.Add(layout.Select("FIELD_NAME='NM_HRS'")[0]["DISPLAY_NAME"].ToTrim());
            }

            // Component keys serve as both the layout FIELD_NAME and the DataTable column name.
            foreach (var comp in timeSheet.Overtime.Items)
            {
                if (layout.Select("FIELD_NAME='" + comp.Key + "'").Any() && layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["VISIBLE"].ToTrim() == "1")
                {
                    var hour = comp.Value.Hour.ToDouble();
                    if (!hour.Equals(dt.Compute("sum(" + comp.Key + ")", "").ToDouble()))
                        cant.Add(layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["DISPLAY_NAME"].ToTrim());
                }
            }

            // Allowances are compared by Amount rather than Hour.
            foreach (var comp in timeSheet.Allowance.Items)
            {
                if (layout.Select("FIELD_NAME='" + comp.Key + "'").Any() && layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["VISIBLE"].ToTrim() == "1")
                {
                    var amount = comp.Value.Amount.ToDouble();
                    if (!amount.Equals(dt.Compute("sum(" + comp.Key + ")", "").ToDouble()))
                        cant.Add(layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["DISPLAY_NAME"].ToTrim());
                }
            }

            foreach (var comp in timeSheet.DayRate.Items)
            {
                if (layout.Select("FIELD_NAME='" + comp.Key + "'").Any() && layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["VISIBLE"].ToTrim() == "1")
                {
                    var hour = comp.Value.Hour.ToDouble();
                    if (!hour.Equals(dt.Compute("sum(" + comp.Key + ")", "").ToDouble()))
                        cant.Add(layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["DISPLAY_NAME"].ToTrim());
                }
            }

            foreach (var comp in timeSheet.DayRate.PublicHoliday.Items)
            {
                if (layout.Select("FIELD_NAME='" + comp.Key + "'").Any() && layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["VISIBLE"].ToTrim() == "1")
                {
                    var hour = comp.Value.Hour.ToDouble();
                    if (!hour.Equals(dt.Compute("sum(" + comp.Key + ")", "").ToDouble()))
                        cant.Add(layout.Select("FIELD_NAME='" + comp.Key + "'")[0]["DISPLAY_NAME"].ToTrim());
                }
            }

            // An empty list is the only path that sets _isEditable to true.
            if (cant.Count > 0)
            {
                lblMessage.Text = string.Join(", ", cant) + " do not tally. ";
                _isEditable = false;
            }
            else
            {
                _isEditable = true;
            }
        }

        /// <summary>
        /// Returns the timesheet value for a summary column, formatted with the invariant culture
        /// so decimals use a dot. Names are bucketed by substring in the order _OT, _DR, _PR, _ALW,
        /// and the full name is then the item key; for example, a field containing "_OT" reads
        /// Overtime.Items[field].Hour. Any other name except WK_HRS and NM_HRS returns an empty
        /// string.
        /// </summary>
        private string GetFieldValue(TimeSheetEntity ent, string field)
        {
            var f = field;
            if (f.Contains("_OT")) f = "OT";
            else if (f.Contains("_DR")) f = "DR";
            else if (f.Contains("_PR")) f = "PR";
            else if (f.Contains("_ALW")) f = "ALW";
            
            switch (f)
            {
                case "WK_HRS":
                    return ent.WorkHours.ToString(CultureInfo.InvariantCulture);
                case "NM_HRS":
                    return ent.NormalHours.ToString(CultureInfo.InvariantCulture);
                case "OT":
                    return ent.Overtime.Items[field].Hour.ToString(CultureInfo.InvariantCulture);
                case "DR":
                    return ent.DayRate.Items[field].Hour.ToString(CultureInfo.InvariantCulture);
                case "PR":
                    return ent.DayRate.PublicHoliday.Items[field].Hour.ToString(CultureInfo.InvariantCulture);
                case "ALW":
                    return ent.Allowance.Items[field].Amount.ToString(CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }

        /// <summary>
        /// Loads the flows only on the first request and keeps them in ViewState for postbacks.
        /// GetEditable reads them back as a Dictionary keyed by employee number.
        /// </summary>
        private void GetFlows()
        {
            var mgrTimeSheet = new TimeSheetManager(Credential);
            var flows = mgrTimeSheet.GetFlows();
            if (ViewState["Flows"] == null) ViewState.Add("Flows", flows);
            else ViewState["Flows"] = flows;
        }
        /// <summary>
        /// Works out canEdit from role and status rules, then sets grid and button state. When
        /// JobSkipLock is non-empty, every check is skipped and canEdit stays true.
        /// </summary>
        private void GetEditable()
        {
            var canEdit = true;
            
            if (string.IsNullOrEmpty(TimeSheetToken.JobSkipLock))
            {
                var empNo = valEmpNo.Text.ToTrim();
                var status = hidStatus.Value.ToTrim();
                var flow = string.Empty;

                var flows = (Dictionary<string, string>)ViewState["Flows"];
                if (flows != null) if (flows.Keys.Contains(empNo)) flow = flows[empNo].ToTrim();

                // Self-edit setting per role: "1" allows editing only the user's own employee
                // number, "2" blocks all editing, and "3" blocks editing one's own records. Other
                // values change nothing.
                if (SignInToken.Role == "hr")
                {
                    if (TimeSheetToken.HrSelfEdit == "1" && empNo != SignInToken.UserId) canEdit = false;
                    else if (TimeSheetToken.HrSelfEdit == "2") canEdit = false;
                    else if (TimeSheetToken.HrSelfEdit == "3" && empNo == SignInToken.UserId) canEdit = false;
                }
                else if (SignInToken.Role == "sup")
                {
                    if (TimeSheetToken.SupSelfEdit == "1" && empNo != SignInToken.UserId) canEdit = false;
                    else if (TimeSheetToken.SupSelfEdit == "2") canEdit = false;
                    else if (TimeSheetToken.SupSelfEdit == "3" && empNo == SignInToken.UserId) canEdit = false;
                }
                else if (SignInToken.Role == "entry")
                {
                    if (TimeSheetToken.EntrySelfEdit == "1" && empNo != SignInToken.UserId) canEdit = false;
                    else if (TimeSheetToken.EntrySelfEdit == "2") canEdit = false;
                    else if (TimeSheetToken.EntrySelfEdit == "3" && empNo == SignInToken.UserId) canEdit = false;
                }
                else
                {
                    if (TimeSheetToken.SelfEdit == "2") canEdit = false;
                }

                // For supervisors, "Approved (A)" always locks. Otherwise the employee's flow
                // value blocks statuses that carry a higher level marker; for example, flow "2"
                // with "Approved (3)" locks, while "Approved (2)" stays editable.
                if (SignInToken.Role == "sup")
                {
                    if (status.Contains("Approved"))
                    {
						if (status.Contains("(A)")) canEdit = false;
						else
						{
							if (flow == "1") if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)")) canEdit = false;
							if (flow == "2") if (status.Contains("(3)") || status.Contains("(4)")) canEdit = false;
							if (flow == "3") if (status.Contains("(4)")) canEdit = false;
						}
                    }
                }
                else if (SignInToken.Role == "entry")
                {
                    // Entry users follow the same level rules, and when the employee has no flow
                    // entry, any approved status locks.
                    if (status.Contains("Approved"))
                    {
						if (status.Contains("(A")) canEdit = false;
						else
						{
							if (flow == "1") if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)")) canEdit = false;
							if (flow == "2") if (status.Contains("(3)") || status.Contains("(4)")) canEdit = false;
							if (flow == "3") { if (status.Contains("(4)")) canEdit = false; }
							else if (flow == "") if (status.Contains("Approved")) canEdit = false;
						}
                    }
                }
                else if (SignInToken.Role == "emp")
                {
                    // Employees lose editing as soon as any approval is recorded.
                    if (status.Contains("Approved")) canEdit = false;
                }

                // Passes the displayed dd/MM/yyyy date and the current decision to the lock-date
                // check, whose result replaces canEdit.
                canEdit = Handler.CheckLockDate(valDate.Text.ToTrim(), canEdit);
            }
             // Grid edit, grid delete and Save follow canEdit alone, while Average, Copy, Update
             // and Clear also need every total to tally. A sheet that does not tally can therefore
             // still be edited and saved.
             _isEditable = _isEditable & canEdit;
          
             jobsheetGrid.AllowEdit = canEdit;
             jobsheetGrid.AllowDelete = canEdit;

            btnAverage.Enabled = _isEditable;
            btnCopy.Enabled = _isEditable;
            btnUpdate.Enabled = _isEditable;
            btnClear.Enabled = _isEditable;
            btnSave.Enabled = canEdit; 


            // Average shows only when JobAverage is "1", and the copy fieldset only when CanCopy
            // is true.
            btnAverage.Visible = _isEditable && TimeSheetToken.JobAverage.Equals("1");
            fsCopy.Visible = _isEditable && CanCopy;
        }

        /// <summary>
        /// Rewrites JOB_NO, ACTIVITY_NO and TASK_NO in place by matching each value against the
        /// code table's source column and storing the destination column, then returns the same
        /// table. BindData calls it CODE to DESC and Save calls it DESC to CODE, so the two
        /// directions must stay inverse.
        /// </summary>
        private DataTable BindCodeDescription(DataTable dt, string source, string destination)
        {
            if (dt.Rows.Count > 0 && (TimeSheetToken.JobNoDesc == "1" || TimeSheetToken.ActivityNoDesc == "1" || TimeSheetToken.TaskNoDesc == "1" || !string.IsNullOrEmpty(TimeSheetToken.JobNoDisplayFormat)))
            {
                var categories = new List<string>();
                // Only categories whose setting is on are fetched; JobNoDisplayFormat alone still
                // needs the job codes.
                if (TimeSheetToken.JobNoDesc == "1" || !string.IsNullOrEmpty(TimeSheetToken.JobNoDisplayFormat)) categories.Add(TimeSheetToken.JobNoKey);
                if (TimeSheetToken.ActivityNoDesc == "1") categories.Add(TimeSheetToken.ActivityNoKey);
                if (TimeSheetToken.TaskNoDesc == "1") categories.Add(TimeSheetToken.TaskNoKey);

                var p = new CodeParam
                {
                    Field = CodeParam.Fields.Category,
                    Query = {
                        InCategory = categories
                    }
                };

                
                var codes = new CodeHandler(Credential).Get(p);

                if (codes != null && codes.Rows.Count > 0)
                {
                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        if (TimeSheetToken.JobNoDesc == "1")
                        {
                            var jobNo = dt.Rows[i]["JOB_NO"].ToTrim();
                            // FirstOrDefault yields null when no code matches, so an unmatched
                            // value is cleared rather than kept.
                            dt.Rows[i]["JOB_NO"] = codes.AsEnumerable().Where(c => c.Field<string>("CATEGORY").ToTrim() == TimeSheetToken.JobNoKey && c.Field<string>(source).ToTrim() == jobNo).Select(c => c.Field<string>(destination).ToTrim()).FirstOrDefault();
                        }
                        else if (!string.IsNullOrEmpty(TimeSheetToken.JobNoDisplayFormat))
                        {
                            // Display-format path: going forward, a matching CODE becomes the
                            // template with {code} and {desc} filled in; going back, a cell equal
                            // to a filled template returns to its CODE. Example: "{code} - {desc}"
                            // turns J01 and Pump into "J01 - Pump" and back again. With no match,
                            // the cell keeps its value.
                            foreach (DataRow row in codes.Rows)
                                if ((source == "CODE" ? row["CODE"].ToTrim() : TimeSheetToken.JobNoDisplayFormat.Replace("{code}", row["CODE"].ToTrim()).Replace("{desc}", row["DESC"].ToTrim())) == dt.Rows[i]["JOB_NO"].ToTrim())
                                {
                                    dt.Rows[i]["JOB_NO"] = source == "DESC" ? row["CODE"].ToTrim() : TimeSheetToken.JobNoDisplayFormat.Replace("{code}", row["CODE"].ToTrim()).Replace("{desc}", row["DESC"].ToTrim());
                                    break;
                                }
                        }
                        if (TimeSheetToken.ActivityNoDesc == "1")
                        {
                            var activityNo = dt.Rows[i]["ACTIVITY_NO"].ToTrim();
                            dt.Rows[i]["ACTIVITY_NO"] = codes.AsEnumerable().Where(c => c.Field<string>("CATEGORY").ToTrim() == TimeSheetToken.ActivityNoKey && c.Field<string>(source).ToTrim() == activityNo).Select(c => c.Field<string>(destination).ToTrim()).FirstOrDefault();
                        }
                        if (TimeSheetToken.TaskNoDesc == "1")
                        {
                            var taskNo = dt.Rows[i]["TASK_NO"].ToTrim();
                            dt.Rows[i]["TASK_NO"] = codes.AsEnumerable().Where(c => c.Field<string>("CATEGORY").ToTrim() == TimeSheetToken.TaskNoKey && c.Field<string>(source).ToTrim() == taskNo).Select(c => c.Field<string>(destination).ToTrim()).FirstOrDefault();
                        }
                    }
                }
            }

            return dt;
        }
    }
}
