/*
 * Drives the dialog that edits or submits overtime requests for one employee-date and, when
 * copying is configured, for a set of employee-dates that share the same work group and shift. On
 * first load it hides or shows the input blocks from layout settings, fills the shift and
 * hour/minute lists, and then shows the request that the query string points to. The shift table
 * is fetched once and kept in ViewState, so the shift-change handler and the save handler can look
 * up shift times on later postbacks. On save, the requests are gathered again, the lock-date and
 * role rules are applied, the edited values are written into each remaining request, and each one
 * is submitted or resubmitted through the manager.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.Misc;
    using Lorrerex.Solution.Shared.Entities;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Managers;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Shared.Resource;
    using Lorrerex.Solution.TimeSheet.Entities;
    using Lorrerex.Solution.TimeSheet.Handlers;
    using Lorrerex.Solution.TimeSheet.Items;
    using Lorrerex.Solution.TimeSheet.Managers;
    using Lorrerex.Solution.TimeSheet.Params;
    using Lorrerex.Solution.Web.Base;
    using Lorrerex.Web.Controls;

    /// <summary>
    /// Input values are written in one of two modes picked by TimeSheetToken.OtReqHour: "1" uses
    /// hour/minute dropdowns, while any other value uses free-text decimal hours.
    /// </summary>
    public class BaseOtRequisitionInput2 : Solution.TimeSheet.Web.Base.Core.BasePage
    {
        protected BaseCustomTextBox txtTimeIn;
        protected BaseCustomTextBox txtTimeOut;
        protected BaseCustomTextBox txtBreakHrs;
        protected BaseCustomTextBox txtDeductionHrs;
        protected BaseCustomTextBox txtBreakTiHrs;
        protected Button BtnSave;
        protected DropDownList ddlShift;
        protected DropDownList ddlOtHour;
        protected DropDownList ddlOtMinute;
        protected DropDownList ddlOtTiHour;
        protected DropDownList ddlOtTiMinute;
        protected DropDownList ddlBreakHour;
        protected DropDownList ddlBreakMinute;
        protected DropDownList ddlBreakTiHour;
        protected DropDownList ddlBreakTiMinute;
        protected HtmlGenericControl divShift;
        protected HtmlGenericControl divWorkHrs;
        protected HtmlGenericControl divOtHours;
        protected HtmlGenericControl divOtTiHrs;
        protected HtmlGenericControl divBreakHrs;
        /// <summary>
        /// The "1" and "2" child divs hold the text-box and dropdown versions of the same field,
        /// and only the one for the current OtReqHour mode is shown.
        /// </summary>
        protected HtmlGenericControl divBreakHrs1;
        protected HtmlGenericControl divBreakHrs2;
        protected HtmlGenericControl divDeductionHrs;
        protected HtmlGenericControl divBreakTiHrs;
        protected HtmlGenericControl divBreakTiHrs1;
        protected HtmlGenericControl divBreakTiHrs2;
        /// <summary>
        /// Shows the shift's second-day breakline as hh:mm, falling back to "06:00" when the shift
        /// row has no DAY2_BT.
        /// </summary>
        protected Label lblDay2Breakline;
        protected Label lblError;
        protected Label lblOTHrs;
        protected Label lblRemark;
        protected Label lblApprRemark;
        protected TextBox txtEmployee;
        protected TextBox txtDate;
        protected TextBox txtStatus;
        protected TextBox txtShiftIn;
        protected TextBox txtShiftOut;
        protected TextBox txtRemark;
        protected TextBox txtApprRemark;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, because the lists and ViewState persist across
            // postbacks. The order matters: LoadValue selects items by value and text, so the
            // shift and hour/minute lists must be filled before it runs.
            if (!this.IsPostBack)
            {
                this.InitControls();
                this.FillDdlShift();
                this.FillDdlHourMinute();
                this.LoadValue();
            }
        }

        protected void ddlShift_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ddlShift.SelectedIndex > -1)
            {
                // Reads the table that FillDdlShift stored in ViewState. That table also holds the
                // "$" and "%" shifts hidden from the dropdown, and it can have several rows per
                // shift code, of which only the first is used.
                DataRow[] dr = ((DataTable)this.ViewState["dtShift"]).Select("SHIFT='" + this.ddlShift.SelectedValue.ToTrim() + "'");
                if (dr.Any())
                {
                    this.txtShiftIn.Text = dr[0]["TIMEIN"].ToTimeNull().HasValue ? dr[0]["TIMEIN"].ToTimeNull().GetValueOrDefault().ToString("hh\\:mm") : string.Empty;
                    this.txtShiftOut.Text = dr[0]["TIMEOUT"].ToTimeNull().HasValue ? dr[0]["TIMEOUT"].ToTimeNull().GetValueOrDefault().ToString("hh\\:mm") : string.Empty;
                    this.lblDay2Breakline.Text = dr[0]["DAY2_BT"].ToTimeNull().HasValue ? dr[0]["DAY2_BT"].ToTimeNull().GetValueOrDefault().ToString("hh\\:mm") : "06:00";
                }
            }
        }

        /// <summary>
        /// Every saved request receives the same values from the form, so one edit is applied to
        /// all the employee-dates returned by GetOtReqs.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            IEnumerable<OtReq2Item> otReq2Items = this.GetOtReqs();
            string script = string.Empty;
            int cnt = 0;
            string workGroup = string.Empty;
            string shift = string.Empty;
            OtReq2Manager otReqManager = new OtReq2Manager(this.Credential, this.TimeSheetToken);
            // A null lock date turns off the lock check below for every item.
            DateTime? lockDate = otReqManager.GetLockDate();
            foreach (OtReq2Item otReqItem in otReq2Items)
            {
                if (lockDate != null)
                {
                    // The lock applies to everyone when OtReqLockDayTimeAccess is empty, and
                    // otherwise only to the role it names.
                    if (string.IsNullOrEmpty(this.TimeSheetToken.OtReqLockDayTimeAccess) || (!string.IsNullOrEmpty(this.TimeSheetToken.OtReqLockDayTimeAccess) && this.TimeSheetToken.OtReqLockDayTimeAccess == this.Role))
                    {
                        if (otReqItem.OtReq.Date.HasValue)
                        {
                            DateTime date = otReqItem.OtReq.Date.Value;
                            TimeSpan time = this.TimeSheetToken.OtReqLockDayTime.ToTime();
                            // Requests dated before the lock date are always skipped. Requests
                            // dated on the lock date are skipped once the current time of day
                            // reaches OtReqLockDayTime: with a lock time of 12:00, saving at 13:00
                            // skips them and saving at 11:00 keeps them.
                            if (lockDate > date)
                            {
                                continue;
                            }
                            else if (lockDate == date && DateTime.Now.TimeOfDay >= time)
                            {
                                continue;
                            }
                        }
                    }
                }

                // Roles other than emp and entry may save any status. Emp and entry may save only
                // requests that are not approved ("A…") and not pending past the first stage ("P"
                // with Stage > 0). This is the same condition LoadValue uses to disable the Save
                // button.
                if (((this.SignInToken.Role != "emp") & (this.SignInToken.Role != "entry")) || (!otReqItem.OtReq.Status.ToTrim().StartsWith("A") && !(otReqItem.OtReq.Status.ToTrim().StartsWith("P") && otReqItem.OtReq.Stage.ToInt() > 0)))
                {
                    cnt++;
                    // The first eligible item fixes the work group and shift, and later items that
                    // differ are skipped. The values are captured before the shift change below
                    // overwrites ShiftCode, so later items are compared against the original
                    // shift.
                    if (cnt == 1)
                    {
                        workGroup = otReqItem.OtReq.WorkGroup;
                        shift = otReqItem.OtReq.ShiftCode;
                    }
                    else
                    {
                        if (workGroup != otReqItem.OtReq.WorkGroup || shift != otReqItem.OtReq.ShiftCode)
                        {
                            continue;
                        }
                    }

                    if (this.TimeSheetToken.OtReqHour == "1")
                    {
                        // Dropdown values become decimal hours through TimeSpan.TotalHours: hour
                        // "2" and minute "30" give 2.5. In this mode DeductedHrs is left as it
                        // was.
                        otReqItem.OtReq.ReqHrs = new TimeSpan(this.ddlOtHour.SelectedValue.ToInt(), this.ddlOtMinute.SelectedValue.ToInt(), 0).TotalHours;
                        otReqItem.OtReq.ReqTiHrs = new TimeSpan(this.ddlOtTiHour.SelectedValue.ToInt(), this.ddlOtTiMinute.SelectedValue.ToInt(), 0).TotalHours;
                        otReqItem.OtReq.BreakHrs = new TimeSpan(this.ddlBreakHour.SelectedValue.ToInt(), this.ddlBreakMinute.SelectedValue.ToInt(), 0).TotalHours;
                        otReqItem.OtReq.BreakTiHrs = new TimeSpan(this.ddlBreakTiHour.SelectedValue.ToInt(), this.ddlBreakTiMinute.SelectedValue.ToInt(), 0).TotalHours;
                    }
                    else
                    {
                        // An empty text box stores null instead of zero. ReqHrs and ReqTiHrs are
                        // left as they were in this mode.
                        otReqItem.OtReq.DeductedHrs = string.IsNullOrEmpty(this.txtDeductionHrs.Text) ? (double?)null : this.txtDeductionHrs.Text.ToDouble();
                        otReqItem.OtReq.BreakHrs = string.IsNullOrEmpty(this.txtBreakHrs.Text) ? (double?)null : this.txtBreakHrs.Text.ToDouble();
                        otReqItem.OtReq.BreakTiHrs = string.IsNullOrEmpty(this.txtBreakTiHrs.Text) ? (double?)null : this.txtBreakTiHrs.Text.ToDouble();
                    }

                    if (this.TimeSheetToken.OtReqChangeShift == "1")
                    {
                        // The shift code is replaced on every saved item. The ShiftItem is rebuilt
                        // only when the chosen code exists in the cached table; otherwise the old
                        // ShiftItem stays attached.
                        otReqItem.OtReq.ShiftCode = this.ddlShift.SelectedValue.ToTrim();
                        DataRow[] dr = ((DataTable)this.ViewState["dtShift"]).Select("SHIFT='" + this.ddlShift.SelectedValue.ToTrim() + "'");
                        if (dr.Any())
                        {
                            otReqItem.Shift = new ShiftItem
                            {
                                Shift = dr[0]["SHIFT"].ToTrim(),
                                WorkGroup = dr[0]["WORKGROUP"].ToTrim(),
                                TimeIn = dr[0]["TIMEIN"].ToTimeNull(),
                                TimeOut = dr[0]["TIMEOUT"].ToTimeNull(),
                                Day2Breakline = dr[0]["DAY2_BT"].ToTimeNull(),
                                OtStartTime = dr[0]["OT_START_TIME"].ToTimeNull()
                            };
                        }
                    }

                    otReqItem.OtReq.TimeIn = this.txtTimeIn.Text.ToTimeNull();
                    otReqItem.OtReq.TimeOut = this.txtTimeOut.Text.ToTimeNull();
                    otReqItem.OtReq.Remark = this.txtRemark.Text.Trim();
                    otReqItem.OtReq.SupRemark = this.txtApprRemark.Text.Trim();

                    // A null Id means the request has not been stored yet, so it goes through
                    // Submit; an existing Id goes through ReSubmit.
                    ResultItem resultItem = otReqItem.OtReq.Id == null ? otReqManager.Submit(otReqItem) : otReqManager.ReSubmit(otReqItem);
                    // The first failure stops the loop with its message. Items saved before it
                    // stay saved, and the close script is never registered, so the dialog stays
                    // open.
                    if (!resultItem.Ok)
                    {
                        this.lblError.Text = resultItem.Message;
                        return;
                    }

                    // Runs only after a successful save. It writes the new shift into the calendar
                    // for that employee and date and then reprocesses the timesheet. The casts
                    // assume Date has a value, and a null Date throws here.
                    if (this.TimeSheetToken.OtReqChangeShift == "1")
                    {
                        List<Tuple<string, DateTime, string, string>> changeShifts = new List<Tuple<string, DateTime, string, string>>();
                        changeShifts.Add(Tuple.Create(otReqItem.OtReq.EmpNo, (DateTime)otReqItem.OtReq.Date, otReqItem.OtReq.WorkGroup, otReqItem.OtReq.ShiftCode));
                        List<Tuple<string, DateTime, string, string>> left = changeShifts;
                        new CalendarHandler(this.Credential).Update(left);
                        new TimeSheetManager(this.Credential).Reprocess(otReqItem.OtReq.EmpNo, (DateTime)otReqItem.OtReq.Date, "Blank");
                    }

                    // Only the first saved item is serialized, because script is no longer empty
                    // after that. The Total is formatted with two decimals.
                    if (string.IsNullOrEmpty(script) && resultItem.Ok)
                    {
                        script += "{";
                        script += "\"ID\":\"" + otReqItem.OtReq.Id + "\",";
                        script += "\"EMP_NO\":\"" + otReqItem.OtReq.EmpNo.ToTrim() + "\",";
                        script += "\"TIMEIN\":\"" + (otReqItem.OtReq.TimeIn == null ? string.Empty : otReqItem.OtReq.TimeIn.Value.ToString("hh\\:mm")) + "\",";
                        script += "\"TIMEOUT\":\"" + (otReqItem.OtReq.TimeOut == null ? string.Empty : otReqItem.OtReq.TimeOut.Value.ToString("hh\\:mm")) + "\",";
                        script += "\"OTHRS\":\"" + otReqItem.OtReq.Total.ToString("0.00") + "\",";
                        script += "\"STATUS\":\"" + otReqItem.OtReq.Status.ToTrim() + "\"";
                        script += "}";
                    }
                }
            }

            // Reached only when no submit failed, or when every item was skipped by the lock or
            // role rules. It asks the client page to close the dialog and rebind its grid.
            this.Page.ClientScript.RegisterStartupScript(typeof(Page), this.ClientID + "close", "closeAndRebind();", true);
        }

        /// <summary>
        /// Visibility depends on two sources: layout rows for the "otreq" screen and the signed-in
        /// role, and the OtReqHour and OtReqChangeShift flags.
        /// </summary>
        private void InitControls()
        {
            DataView dvCol = new LayoutHandler(this.Credential).Get(string.Empty, string.Empty, string.Empty, "otreq", this.SignInToken.Role).DefaultView;
            if (this.TimeSheetToken.OtReqHour == "1")
            {
                this.divWorkHrs.Visible = false;
                this.divOtHours.Visible = true;
            }

            // Each RowFilter assignment replaces the previous one, so every block tests one field
            // on its own. A field is shown only if a layout row marks it VISIBLE = '1'.
            dvCol.RowFilter = "FIELD_NAME = 'REQ_TI_HRS' AND VISIBLE = '1'";
            if (dvCol.Count > 0)
            {
                // OT-time-in hours can be shown only in dropdown mode, even when the layout marks
                // the field visible.
                this.divOtTiHrs.Visible = this.TimeSheetToken.OtReqHour == "1";
            }

            dvCol.RowFilter = "FIELD_NAME = 'BK_HRS' AND VISIBLE = '1'";
            if (dvCol.Count > 0)
            {
                this.divBreakHrs.Visible = true;
                this.divBreakHrs1.Visible = this.TimeSheetToken.OtReqHour != "1";
                this.divBreakHrs2.Visible = this.TimeSheetToken.OtReqHour == "1";
            }

            dvCol.RowFilter = "FIELD_NAME = 'DED_HRS' AND VISIBLE = '1'";
            if (dvCol.Count > 0)
            {
                this.divDeductionHrs.Visible = true;
            }

            dvCol.RowFilter = "FIELD_NAME = 'BK_TI_HRS' AND VISIBLE = '1'";
            if (dvCol.Count > 0)
            {
                this.divBreakTiHrs.Visible = true;
                this.divBreakTiHrs1.Visible = this.TimeSheetToken.OtReqHour != "1";
                this.divBreakTiHrs2.Visible = this.TimeSheetToken.OtReqHour == "1";
            }

            // Label captions take DISPLAY_NAME whether or not the field is marked visible. When no
            // row exists, the caption from the markup stays.
            dvCol.RowFilter = "FIELD_NAME = 'REMARK'";
            if (dvCol.Count > 0)
            {
                this.lblRemark.Text = dvCol[0]["DISPLAY_NAME"].ToTrim();
            }

            dvCol.RowFilter = "FIELD_NAME = 'SUP_REMARK'";
            if (dvCol.Count > 0)
            {
                this.lblApprRemark.Text = dvCol[0]["DISPLAY_NAME"].ToTrim();
            }

            if (this.TimeSheetToken.OtReqChangeShift == "1")
            {
                this.divShift.Visible = true;
            }
        }

        /// <summary>
        /// The first item is the one named by the query-string empno and date, because GetOtReqs
        /// moves it to the front when it is present.
        /// </summary>
        private void LoadValue()
        {
            IEnumerable<OtReq2Item> otReqItems = this.GetOtReqs();
            if (otReqItems == null)
            {
                return;
            }

            OtReq2Item otReqItem = otReqItems.FirstOrDefault();
            if (otReqItem == null)
            {
                return;
            }

            this.txtEmployee.Text = otReqItem.OtReq.EmpName + " [" + otReqItem.OtReq.EmpNo + "] [" + otReqItem.OtReq.WorkGroup + "]";
            this.txtDate.Text = otReqItem.OtReq.Date == null ? string.Empty : otReqItem.OtReq.Date.Value.ToString("dd/MM/yyyy");
            // Dropdown items use the shift code as both text and value, so matching by text
            // selects the request's shift. An unknown code leaves the default selection.
            if (this.ddlShift.Items.FindByText(otReqItem.OtReq.ShiftCode) != null)
            {
                this.ddlShift.Items.FindByText(otReqItem.OtReq.ShiftCode).Selected = true;
            }

            this.txtShiftIn.Text = otReqItem.Shift.TimeIn == null ? string.Empty : otReqItem.Shift.TimeIn.Value.ToString("hh\\:mm");
            this.txtShiftOut.Text = otReqItem.Shift.TimeOut == null ? string.Empty : otReqItem.Shift.TimeOut.Value.ToString("hh\\:mm");
            this.lblDay2Breakline.Text = otReqItem.Shift.Day2Breakline == null ? "06:00" : otReqItem.Shift.Day2Breakline.Value.ToString("hh\\:mm");

            this.txtTimeIn.Text = otReqItem.OtReq.TimeIn == null ? string.Empty : otReqItem.OtReq.TimeIn.Value.ToString("hh\\:mm");
            this.txtTimeOut.Text = otReqItem.OtReq.TimeOut == null ? string.Empty : otReqItem.OtReq.TimeOut.Value.ToString("hh\\:mm");

            string stageName = string.Empty;
            if (otReqItem.OtReq.Stage != null)
            {
                // Approvers is indexed by the stage number, so a request at stage 2 shows the name
                // of Approvers[2].
                stageName = otReqItem.Approvers[otReqItem.OtReq.Stage.ToInt()] == null ? string.Empty : " [" + otReqItem.Approvers[otReqItem.OtReq.Stage.ToInt()].EmpName + "]";
            }

            string stateName = ApprovalStatusText.ContainsKey(otReqItem.OtReq.Status.ToTrim()) ? ApprovalStatusText[otReqItem.OtReq.Status.ToTrim()] : otReqItem.OtReq.Status.ToTrim();
            // The approver name is appended only while the request is submitted and not yet
            // approved, so it shows who the request is waiting on.
            this.txtStatus.Text = stateName + ((!otReqItem.OtReq.IsApproved && otReqItem.OtReq.IsSubmitted) ? stageName : string.Empty);
            this.lblOTHrs.Text = otReqItem.OtReq.Total.ToString("0.00");
            this.txtDeductionHrs.Text = otReqItem.OtReq.DeductedHrs == null ? string.Empty : otReqItem.OtReq.DeductedHrs.Value.ToString("0.00");
            if (this.TimeSheetToken.OtReqHour == "1")
            {
                // Decimal hours are split back into dropdown values: 2.5 becomes TimeSpan 02:30
                // and selects hour "2" and minute "30". A value that is missing from the list
                // gives index -1.
                TimeSpan ts = TimeSpan.FromHours(otReqItem.OtReq.ReqHrs.ToDouble());
                TimeSpan tiTs = TimeSpan.FromHours(otReqItem.OtReq.ReqTiHrs.ToDouble());
                TimeSpan breakTs = TimeSpan.FromHours(otReqItem.OtReq.BreakHrs.ToDouble());
                TimeSpan breakTiTs = TimeSpan.FromHours(otReqItem.OtReq.BreakTiHrs.ToDouble());
                this.ddlOtHour.SelectedIndex = this.ddlOtHour.Items.IndexOf(this.ddlOtHour.Items.FindByValue(ts.Hours.ToString("0")));
                this.ddlOtMinute.SelectedIndex = this.ddlOtMinute.Items.IndexOf(this.ddlOtMinute.Items.FindByValue(ts.Minutes.ToString("00")));
                this.ddlOtTiHour.SelectedIndex = this.ddlOtTiHour.Items.IndexOf(this.ddlOtTiHour.Items.FindByValue(tiTs.Hours.ToString("0")));
                this.ddlOtTiMinute.SelectedIndex = this.ddlOtTiMinute.Items.IndexOf(this.ddlOtTiMinute.Items.FindByValue(tiTs.Minutes.ToString("00")));
                this.ddlBreakHour.SelectedIndex = this.ddlBreakHour.Items.IndexOf(this.ddlBreakHour.Items.FindByValue(breakTs.Hours.ToString("0")));
                this.ddlBreakMinute.SelectedIndex = this.ddlBreakMinute.Items.IndexOf(this.ddlBreakMinute.Items.FindByValue(breakTs.Minutes.ToString("00")));
                this.ddlBreakTiHour.SelectedIndex = this.ddlBreakTiHour.Items.IndexOf(this.ddlBreakTiHour.Items.FindByValue(breakTiTs.Hours.ToString("0")));
                this.ddlBreakTiMinute.SelectedIndex = this.ddlBreakTiMinute.Items.IndexOf(this.ddlBreakTiMinute.Items.FindByValue(breakTiTs.Minutes.ToString("00")));
            }
            else
            {
                this.txtBreakHrs.Text = otReqItem.OtReq.BreakHrs == null ? string.Empty : otReqItem.OtReq.BreakHrs.Value.ToString("0.00");
                this.txtBreakTiHrs.Text = otReqItem.OtReq.BreakTiHrs == null ? string.Empty : otReqItem.OtReq.BreakTiHrs.Value.ToString("0.00");
            }

            this.txtRemark.Text = otReqItem.OtReq.Remark.Trim();
            this.txtApprRemark.Text = otReqItem.OtReq.SupRemark.Trim();

            // Emp and entry users get a read-only form for approved requests and for pending
            // requests past the first stage. For other requests they cannot edit the approver
            // remark, and supervisors cannot edit the requester remark.
            if (((this.SignInToken.Role == "emp") || (this.SignInToken.Role == "entry")) && ((otReqItem.OtReq.Status.ToTrim().StartsWith("A")) || (otReqItem.OtReq.Status.ToTrim().StartsWith("P") && otReqItem.OtReq.Stage.ToInt() > 0)))
            {
                this.txtApprRemark.Enabled = false;
                this.BtnSave.Enabled = false;
            }
            else if (this.SignInToken.Role == "emp" || this.SignInToken.Role == "entry")
            {
                this.txtApprRemark.Enabled = false;
            }
            else if (this.SignInToken.Role == "sup")
            {
                this.txtRemark.Enabled = false;
            }
            else if (this.SignInToken.Role == "hr")
            {
                this.BtnSave.Enabled = true;
            }
        }

        /// <summary>
        /// Reads empno, date, shift and workgroup from the query string. When OtReqCopy is "1" it
        /// also reads "selected", a comma-separated list of "empno:date" pairs. The result is
        /// narrowed to the work group and shift from the query string. Because Where is lazy, the
        /// filter runs again every time the result is enumerated.
        /// </summary>
        private IEnumerable<OtReq2Item> GetOtReqs()
        {
            int? id = this.RequestKeys["ids"].ToIntNull();
            string empNo = this.RequestKeys["empno"];
            string shift = Uri.UnescapeDataString(this.RequestKeys["shift"]);
            string workGroup = Uri.UnescapeDataString(this.RequestKeys["workgroup"]);
            string date = this.RequestKeys["date"];
            string selectedEmp = this.TimeSheetToken.OtReqCopy == "1" ? Uri.UnescapeDataString(this.RequestKeys["selected"]) : string.Empty;

            int cnt = 0;
            List<string> selectedEmps = new List<string>();
            List<DateTime> dates = new List<DateTime>();
            if (!string.IsNullOrEmpty(selectedEmp))
            {
                selectedEmps.AddRange(selectedEmp.Split(',').Select(t => t.Trim()));
                bool chkExists = false;
                string empTemp = string.Empty;
                // cnt counts changes of employee between consecutive entries, not distinct
                // employees. With "E1:d1,E2:d1" cnt is 2; with "E1:d1,E1:d2" cnt stays 1.
                foreach (string item in selectedEmps)
                {
                    string[] split = item.Split(':');
                    if (empTemp != split.ElementAt(0).ToTrim())
                    {
                        empTemp = split.ElementAt(0).ToTrim();
                        cnt++;
                    }

                    dates.Add(split.ElementAt(1).ToDateTime());
                    // Checks whether the request's own employee-date is already in the list,
                    // comparing dates after ToDate conversion and not as raw text.
                    if (split.ElementAt(0).ToTrim() == empNo)
                    {
                        DateTime? rDate = split.ElementAt(1).ToDate();
                        DateTime? rDate2 = date.ToDate();
                        if (rDate == rDate2)
                        {
                            chkExists = true;
                        }
                    }
                }

                // When the request's own pair is missing it is appended. cnt grows only if the
                // last employee in the list differs: for "E1:d1,E1:d2" with request E1:d3, cnt
                // stays 1 and d3 is added to dates.
                if (!chkExists)
                {
                    if (empTemp != empNo.ToTrim())
                    {
                        cnt++;
                    }

                    dates.Add(date.ToDateTime());
                    selectedEmps.Add(string.Format("{0}:{1}", empNo, date));
                }
            }

            List<OtReq2Item> otReqItems = new List<OtReq2Item>();
            OtReq2Manager otReqManager = new OtReq2Manager(this.Credential);
            // With more than one employee, each pair is fetched separately with a one-day range.
            if (cnt > 1)
            {
                foreach (string item in selectedEmps)
                {
                    string[] split = item.Split(':');
                    Tuple<List<OtReq2Item>, DataTable> otReqItem = otReqManager.Get(string.Empty, split.ElementAt(0).ToTrim(), split.ElementAt(1).ToDate(), split.ElementAt(1).ToDate());
                    otReqItems.AddRange(otReqItem.Item1);
                }
            }
            else
            {
                // With one employee, the fetch uses the collected dates list when copying supplied
                // any, and otherwise the single request date as both ends of the range.
                otReqItems = otReqManager.Get(empNo: empNo, fromDate: dates.Count > 0 ? null : date.ToDate(), toDate: dates.Count > 0 ? null : date.ToDate(), dates: dates).Item1;
            }

            foreach (OtReq2Item req in otReqItems)
            {
                if (req.OtReq.EmpNo == empNo && req.OtReq.Date == date.ToDate())
                {
                    // Moves the request's own item to the front so that LoadValue shows it and
                    // BtnSave_Click takes its work group and shift first. The break is required
                    // because changing the list would make the next foreach step throw.
                    otReqItems.Remove(req);
                    otReqItems.Insert(0, req);
                    break;
                }
            }

            return otReqItems.Where(r => r.OtReq.WorkGroup == workGroup && r.OtReq.ShiftCode == shift);
        }

        private void FillDdlShift()
        {
            // Loads the active shifts allowed for overtime in the query-string work group, ordered
            // by shift day, with the columns that the shift handler and the save handler read.
            ShiftParam param = new ShiftParam { Field = ShiftParam.Fields.Otreq };
            param.Column.CustomField = "ID, WORKGROUP, SHIFT, WDAY, SHIFT_DESC, TIMEIN, TIMEOUT, DAY2_BT, OT_START_TIME";
            param.Query.WorkGroup = Uri.UnescapeDataString(this.RequestKeys["workgroup"]);
            param.Query.IsOtReq = true;
            param.Query.IsActive = true;
            param.OrderBy = ShiftParam.OrderBys.Shiftday;
            DataTable dt = new ShiftManager(this.Credential).GetShifts(param);
            // The full table, including hidden shifts, is kept in ViewState for the shift-change
            // handler and for BtnSave_Click on later postbacks.
            this.ViewState["dtShift"] = dt;
            foreach (DataRow dr in dt.Rows)
            {
                // Shifts starting with "$" or "%" are left out of the dropdown. A code that
                // appears on several rows, such as one per WDAY, is added only once.
                if (!dr["SHIFT"].ToTrim().StartsWith("$") && !dr["SHIFT"].ToTrim().StartsWith("%") && this.ddlShift.Items.FindByValue(dr["SHIFT"].ToTrim()) == null)
                {
                    this.ddlShift.Items.Add(new ListItem(dr["SHIFT"].ToTrim(), dr["SHIFT"].ToTrim()));
                }
            }
        }

        private void FillDdlHourMinute()
        {
            // Without an OtReqHour setting the dropdowns stay empty, which matches text-box mode,
            // where they are hidden.
            if (string.IsNullOrEmpty(this.TimeSheetToken.OtReqHour))
            {
                return;
            }

            // All four hour dropdowns share the comma-separated OtReqHourValue list, and all four
            // minute dropdowns share OtReqMinuteValue. The list entries must match the "0" and
            // "00" formats that LoadValue looks up.
            this.ddlOtHour.DataSource = this.TimeSheetToken.OtReqHourValue.Split(',');
            this.ddlOtHour.DataBind();
            this.ddlOtMinute.DataSource = this.TimeSheetToken.OtReqMinuteValue.Split(',');
            this.ddlOtMinute.DataBind();
            this.ddlOtTiHour.DataSource = this.TimeSheetToken.OtReqHourValue.Split(',');
            this.ddlOtTiHour.DataBind();
            this.ddlOtTiMinute.DataSource = this.TimeSheetToken.OtReqMinuteValue.Split(',');
            this.ddlOtTiMinute.DataBind();
            this.ddlBreakHour.DataSource = this.TimeSheetToken.OtReqHourValue.Split(',');
            this.ddlBreakHour.DataBind();
            this.ddlBreakMinute.DataSource = this.TimeSheetToken.OtReqMinuteValue.Split(',');
            this.ddlBreakMinute.DataBind();
            this.ddlBreakTiHour.DataSource = this.TimeSheetToken.OtReqHourValue.Split(',');
            this.ddlBreakTiHour.DataBind();
            this.ddlBreakTiMinute.DataSource = this.TimeSheetToken.OtReqMinuteValue.Split(',');
            this.ddlBreakTiMinute.DataBind();
        }
    }
}
