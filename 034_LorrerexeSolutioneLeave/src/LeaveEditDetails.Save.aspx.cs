/*
 * Handles the Save button of the leave detail edit page. It reads the per-day rows of DataGrid1
 * and checks them for AM/PM, duplicate, child-leave, entitlement, half-day and per-application
 * limits, then rewrites the LEAV_TRX day rows and the EMPLEAVE header. Every failed check shows a
 * MsgBox prompt, closes the connection opened by OpenDB and returns, so the write loop only starts
 * once all checks pass. If the days applied exceed the balance and the user has accepted
 * conversion through rbConvertNPL1, the excess is split off into a new EMPLEAVE record and
 * LEAV_TRX rows with leave code NPL. Afterwards entitlement is recalculated, a notification may be
 * sent, and the browser is redirected to a page chosen from the session access and lblPage.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.Misc;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.Engine.Leave.Class;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveEditDetails : ELeaveBasePage
    {
        /// <summary>
        /// Doubles every single quote so a text value can sit inside a '...' SQL literal, so O'Neil
        /// becomes O''Neil. A null value yields an empty string.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Validates and saves the edited detail rows in three passes over the grid. The first pass
        /// checks each row and sums days and hours. The second recounts totals and half days for
        /// the limit checks. The third writes each LEAV_TRX row. The entitlement checks sit between
        /// the first and second pass and may leave ExceedDay above zero, which later drives the NPL
        /// split. Each early return calls CloseDB itself, because the connection from OpenDB is
        /// only released through those calls.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();

            string sSQL = "", sLeaveCode = "";
            Boolean bAvail;
            double dDay = 0, dHour = 0;
            // sSendGen stays "null" unless the alert-day or batch-alert rules set it to "0", which
            // later holds back the notification for non-supervisor users. sPHide collects the
            // exceed message shown to the user.
            string sSendGen = "null", sPHide = "";
            string sHalf = "", sAmPM = "", sHide = "";

            // Running totals over all grid rows. dSumDay drives the day entitlement checks below
            // and dSumHour drives the hour checks.
            double dSumDay = 0, dSumHour = 0;
            // First pass: read each row's day and hour selections, enforce the AM/PM rule and
            // reject dates that CheckDupOnDiffLeave reports. Cell 2 holds the row date, and cell 0
            // of row 0 supplies the ID passed for every row.
            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                // These are reset per row so that a row without a day or hour selection
                // contributes zero instead of the previous row's values.
                dDay = 0;
                dHour = 0;
                sAmPM = "";
                sHalf = "";
                if (((DropDownList)(DataGrid1.Items[i].Cells[3].FindControl("ddlDay"))).SelectedValue.Trim() != "")
                {
                    dDay = Convert.ToDouble(((DropDownList)(DataGrid1.Items[i].Cells[3].FindControl("ddlDay"))).SelectedValue.Trim());
                    sAmPM = ((DropDownList)(DataGrid1.Items[i].Cells[4].FindControl("ddlAMPM"))).SelectedValue.Trim();
                    // With AmPmLess1 set to "1", a partial day such as 0.5 must carry an AM or PM
                    // choice. A whole day of 1 needs none.
                    if (ELeaveSession.AmPmLess1 == "1")
                    {
                        if (dDay < 1 && string.IsNullOrEmpty(sAmPM))
                        {
                            MsgBox.MsgPrompt(this, "Please select AM/PM for leave taken less than one day.");
                            this.CloseDB();
                            return;
                        }
                    }
                }
                // ddlHour values may be a comma list whose first part is the hour count and second
                // the AM/PM. "2.5,PM" gives dHour 2.5 and overrides sAmPM with "PM". A plain "3"
                // gives dHour 3 and leaves sAmPM as read from ddlAMPM. Further parts are ignored
                // in this pass.
                if (((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim() != "")
                {
                    sHalf = ((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim();
                    int index = 0;
                    foreach (var key in sHalf.Split(','))
                    {
                        if (index == 0 && !string.IsNullOrEmpty(key)) { dHour = Convert.ToDouble(key); }
                        else if (index == 1 && !string.IsNullOrEmpty(key)) { sAmPM = key; }
                        index++;
                    }
                }

                // The totals include each row before its duplicate check, but a clash returns at
                // once, so partial totals are never used.
                dSumDay += dDay;
                dSumHour += dHour;
                // A true result from CheckDupOnDiffLeave stops the save; no prompt is raised in
                // this method for that case.
                if (this.CheckDupOnDiffLeave(DataGrid1.Items[i].Cells[2].Text.Trim(), DataGrid1.Items[0].Cells[0].Text.Trim(), dDay, dHour, sAmPM))
                { this.CloseDB(); return; }
            }
            // When lblChildLeave is "1", the summed days and hours are handed to CheckChild as
            // text on objLeaveClass, and a false result ends the save.
            if (lblChildLeave.Text == "1")
            {
                objLeaveClass.lblDay = dSumDay.ToString();
                objLeaveClass.lblHour = dSumHour.ToString();
                if (!this.CheckChild(objLeaveClass))
                { this.CloseDB(); return; }
            }
            // With ShowHrAmPm "2" and method "H", every row must have an AM/PM selection in
            // ddlAMPM, including rows whose day list was left empty.
            if (ELeaveSession.ShowHrAmPm == "2" && lblMethod.Text == "H")
            {
                for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
                {
                    if (((DropDownList)(DataGrid1.Items[i].Cells[4].FindControl("ddlAMPM"))).SelectedValue.Trim() == "")
                    {
                        MsgBox.MsgPrompt(this, "Please select AM/PM.");
                        this.CloseDB();
                        return;
                    }
                }
            }

            // ExceedDay stays 0 unless an entitlement check finds the days applied above the
            // remaining balance and the user has accepted the NPL conversion. NewYear, NewMonth,
            // StartPeriod and EndPeriod filled below are reused by the half-day limit and the
            // later queries.
            double ExceedDay = 0;
            string NewYear = "", NewMonth = "", StartPeriod = "", EndPeriod = "";
            // The whole entitlement block is skipped when lblAdvOn is "1". Otherwise lblAdvOn is
            // also read as a number, and a negative value is added back onto each balance below.
            if (lblAdvOn.Text != "1")
            {
                objLeaveClass.lblVarBudget = lblVarBudget.Text;
                // objLeaveClass is loaded with the budget, effective hired date, scheme and change
                // date before GetAnnYearMonth receives it to produce the leave year, month and
                // period bounds for the start date. A false result shows adpLeave.ErrMsg and
                // stops.
                objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(txtLeaveCode.Text, lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                objLeaveClass.lblChangeDate = lblChangeDate.Text;
                objLeaveClass.Page = "";
                if (!adpLeave.GetAnnYearMonth(ref DbConn, txtLeaveCode.Text, txtStartDate.Text.Trim(), out NewYear, out NewMonth, out StartPeriod, out EndPeriod, objLeaveClass))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    this.CloseDB();
                    return;
                }

                // sAdjust becomes the balance available for this application and sEntitlement the
                // ceiling it may not exceed. sEntitlement defaults to the total balance box.
                string sAdjust = "", sEntitlement = txtTotalBalance.Text.Trim();
                // When SetEntpLvl is set, both values are derived from the EMP_LVTX monthly rows
                // for the leave year. If no matching month row is found, they stay at txtBalance
                // and txtTotalBalance. Otherwise ChkYtdBal "1" uses txtBalance and anything else
                // uses txtCurrentEntitle.
                if (ELeaveSession.SetEntpLvl != "")
                {
                    sAdjust = txtBalance.Text.Trim();
                    DataTable dtEmpLvtx = new DataTable();
                    // Loads the EMP_LVTX rows for the employee, leave code and leave year, sorted
                    // by MONTH. A query failure shows DbConn.ErrMsg and stops.
                    sSQL = "select * from EMP_LVTX where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and LEAVE_CODE = '" + SqlQuote(txtLeaveCode.Text) + "' and [YEAR] = '" + NewYear + "' order by [MONTH]";
                    bAvail = DbConn.OpenTable(sSQL, ref dtEmpLvtx);
                    if (!bAvail)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                    if (dtEmpLvtx.Rows.Count > 0)
                    {
                        // DESC rows are matched by the start date formatted as MMM/yyyy, so a
                        // start in March matches the row whose DESC is Mar/ followed by the
                        // four-digit year.
                        string sDesc = txtStartDate.Text.ToDateTime().ToString("MMM/yyyy");
                        var FilterData = dtEmpLvtx.Select("DESC='" + sDesc + "'").FirstOrDefault();
                        string sPeriod2 = NewMonth;
                        // objLeaveClass is replaced by a fresh LeaveClass fixed to code ANNU, so
                        // the budget and hired-date values set above are not on it, and later
                        // steps that reuse objLeaveClass work with this new object. GetEntMonth
                        // turns NewMonth in sPeriod2 into the entitlement month.
                        objLeaveClass = new LeaveClass();
                        objLeaveClass.LeaveCode = "ANNU";
                        objLeaveClass.wdcStartDate = txtStartDate.Text;
                        objLeaveClass.lblConfirmationDate = lblConfirmationDate.Text;
                        objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                        objLeaveClass.lblAdvEntLv = lblAdvEntLv.Text;
                        objLeaveClass.DecYtd = this.lblDecYtd.Text;
                        if (lblEntMethod.Text != "") { objLeaveClass.DecYtd = lblEntMethod.Text; }
                        adpLeave.GetEntMonth(ref sPeriod2, objLeaveClass);
                        // With PeriodEnt set, the DESC match is replaced by the row whose MONTH
                        // equals the entitlement month. If no row matches, FilterData is null and
                        // the text-box values stand.
                        if (ELeaveSession.PeriodEnt != "") { FilterData = dtEmpLvtx.Select("MONTH='" + sPeriod2 + "'").FirstOrDefault(); }
                        if (FilterData != null)
                        {
                            // Adjust sums the adjustment, brought-forward and forfeit of the
                            // matched month. Each later month with a smaller sum is projected as
                            // its balance plus the difference. For example, take a matched month
                            // with balance 10 and Adjust 2. A later month with balance 6 and sum 0
                            // projects to 8, so Balance drops to 8 as the lowest projection.
                            // Balance2 ends as the value for the last month visited.
                            var Adjust = FilterData["TXADJU"].ToDouble() + FilterData["TXBF2"].ToDouble() + FilterData["TXFORFEIT"].ToDouble();
                            // The MONTH value is inserted unquoted, so the filter compares months
                            // as numbers, for example MONTH > 3.
                            var Rows = dtEmpLvtx.Select("MONTH > " + FilterData["MONTH"].ToInt() + "");
                            double Balance = FilterData["TXBALANCE"].ToDouble();
                            double Balance2 = FilterData["TXBALANCE"].ToDouble();
                            foreach (var Data in Rows)
                            {
                                var Adjust2 = Data["TXADJU"].ToDouble() + Data["TXBF2"].ToDouble() + Data["TXFORFEIT"].ToDouble();
                                double Balance3 = Data["TXBALANCE"].ToDouble();
                                Balance2 = Balance3;
                                if (Adjust2 < Adjust)
                                {
                                    if ((Balance3 + Adjust - Adjust2) < Balance)
                                        Balance = Balance3 + Adjust - Adjust2;
                                    Balance2 = Balance2 + Adjust - Adjust2;
                                }
                            }
                            // For months other than "12" with DecYtd empty, the lowest projected
                            // balance caps what may be taken now. Otherwise the last month's
                            // figure is used. In both cases the ceiling sEntitlement is the last
                            // month's figure.
                            sAdjust = ((NewMonth != "12") && String.IsNullOrEmpty(ELeaveSession.DecYtd)) ? Balance.ToTrim() : Balance2.ToTrim();
                            sEntitlement = Balance2.ToTrim();
                        }
                    }
                }
                else if (ELeaveSession.ChkYtdBal == "1") { sAdjust = txtBalance.Text.Trim(); }
                else { sAdjust = txtCurrentEntitle.Text.Trim(); }

                // An empty sAdjust skips every balance check. Methods "W" and "C" are checked in
                // days, and method "H" is checked in hours.
                if (sAdjust != "")
                {
                    if ((lblMethod.Text == "W" || lblMethod.Text == "C") && sAdjust != "")
                    {
                        // A negative lblAdvOn is subtracted, which raises the balance: sAdjust 5
                        // with lblAdvOn -2 becomes 7.
                        if (Convert.ToDouble(lblAdvOn.Text) < 0) { sAdjust = Convert.ToString(Convert.ToDouble(sAdjust) - Convert.ToDouble(lblAdvOn.Text)); }
                        // Unless NegEntt is "1", the available figure is capped at the entitlement
                        // when both parse as numbers, so 7 against an entitlement of 6 becomes 6.
                        if (ELeaveSession.NegEntt != "1")
                        {
                            if (Lorrerex.DataUtil.Misc.IsDouble(sAdjust) && Lorrerex.DataUtil.Misc.IsDouble(sEntitlement))
                                if (sAdjust.ToDouble() > sEntitlement.ToDouble()) { sAdjust = sEntitlement.Trim(); }
                        }
                        // dLeaveSum totals the pending days returned by GetNoOfDayHourInPending
                        // for this code and year, passing this application's lblID and method. For
                        // HOSP with HospSick "1" and a balance shown, SICK pending days are added
                        // too.
                        double dLeaveSum = GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, txtLeaveCode.Text, lblID.Text, lblMethod.Text);
                        if (ELeaveSession.HospSick == "1" && txtLeaveCode.Text == "HOSP" && txtBalance.Text != "")
                            dLeaveSum += GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, "SICK", lblID.Text, lblMethod.Text);
                        // For SICK with HospSick "1", HOSP days beyond HospLimit change dLeaveSum.
                        // With a limit of 10, approved 12 and pending 3 subtracts 2 and then adds
                        // 5, a net +3. Pending 12 with approved 0 adds 2. Pending 6 with approved
                        // 6 adds 2. At or under the limit nothing changes.
                        if (ELeaveSession.HospSick == "1" && txtLeaveCode.Text == "SICK" && txtBalance.Text != "")
                        {
                            double dLeaveSum2 = GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, "HOSP", lblID.Text, lblMethod.Text);
                            double dLeaveSum3 = GetNoOfDayHourInApproved(NewYear, txtEmpNo.Text, "HOSP", lblID.Text, lblMethod.Text);
                            double dLimit = Convert.ToDouble(ELeaveSession.HospLimit);
                            if (dLeaveSum2 + dLeaveSum3 > dLimit)
                            {
                                if (dLeaveSum3 > dLimit) { dLeaveSum -= (dLeaveSum3 - dLimit); dLeaveSum += (dLeaveSum2 + dLeaveSum3 - dLimit); }
                                else if (dLeaveSum2 > dLimit) { dLeaveSum += (dLeaveSum2 - dLimit); }
                                else if (dLeaveSum2 + dLeaveSum3 > dLimit) { dLeaveSum += (dLeaveSum2 + dLeaveSum3 - dLimit); }
                            }
                        }
                        // The remainder is the available figure minus the pending days, so 6
                        // available with 1.5 pending leaves 4.5. An empty sEntitlement takes this
                        // remainder.
                        sAdjust = Convert.ToString(Convert.ToDouble(sAdjust) - dLeaveSum);
                        if (string.IsNullOrEmpty(sEntitlement)) { sEntitlement = sAdjust; }

                        // IsExc flags an application above the remainder, and without NegEntt "1"
                        // also one above the ceiling sEntitlement. ExceedDay is always measured
                        // against the remainder, so applying 6 against 4.5 gives 1.5. If only the
                        // ceiling is passed, ExceedDay is zero or less, so the conversion test
                        // below cannot accept it and the save stops.
                        Boolean IsExc = false;
                        if (ELeaveSession.NegEntt == "1")
                        {
                            if (dSumDay > Convert.ToDouble(sAdjust))
                            {
                                ExceedDay = Math.Round(dSumDay - Convert.ToDouble(sAdjust), 2);
                                IsExc = true;
                            }
                        }
                        else
                        {
                            if (dSumDay > Convert.ToDouble(sAdjust) || dSumDay > Convert.ToDouble(sEntitlement))
                            {
                                ExceedDay = Math.Round(dSumDay - Convert.ToDouble(sAdjust), 2);
                                IsExc = true;
                            }
                            else if (dSumDay > Convert.ToDouble(sAdjust))
                            {
                                ExceedDay = Math.Round(dSumDay - Convert.ToDouble(sAdjust), 2);
                                IsExc = true;
                            }
                        }
                        
                        if (IsExc)
                        {
                            // The empty branch is the accepted conversion. With trConvertNPL
                            // shown, rbConvertNPL1 checked and a positive excess, the save
                            // continues and ExceedDay is split off as NPL later. Otherwise the
                            // message is shown and the save stops.
                            if (trConvertNPL.Visible && rbConvertNPL1.Checked && ExceedDay > 0)
                            { }
                            else
                            {
                                sPHide = "";
                                // A configured ExcDayBalMsg replaces the built-in text, with
                                // <#NO_APPLIED_DAY> and <#NO_PENDING_DAY> filled in from dSumDay
                                // and dLeaveSum.
                                if (ELeaveSession.ExcDayBalMsg != "")
                                {
                                    sPHide = ELeaveSession.ExcDayBalMsg;
                                    sPHide = sPHide.Replace("<#NO_APPLIED_DAY>", dSumDay.ToString());
                                    sPHide = sPHide.Replace("<#NO_PENDING_DAY>", dLeaveSum.ToString());
                                }
                                else
                                {
                                    sPHide = "Leave applied has exceeded entitlement. ";
                                    sPHide += "Please apply No Pay Leave for exceeded leave.";
                                    // The pending note is appended only when dLeaveSum prints as
                                    // something other than "0".
                                    if (dLeaveSum.ToString() != "0")
                                        sPHide += "(" + dLeaveSum.ToString() + " day(s) " + ELeaveSession.PendingText.ToLower() + " for approval) ";
                                }
                                MsgBox.MsgPrompt(this, sPHide);
                                // When ExcEntToNpl is "1" and the code is ANNU, the first
                                // rejection reveals trConvertNPL, relabelled by ExcEntQuest when
                                // that is set. The user can then choose rbConvertNPL1 and save
                                // again to pass the test above.
                                if (ELeaveSession.ExcEntToNpl == "1")
                                {
                                    if (!trConvertNPL.Visible)
                                    {
                                        if (txtLeaveCode.Text == "ANNU")
                                        {
                                            trConvertNPL.Visible = true;
                                            if (ELeaveSession.ExcEntQuest != "") { lblConvertNPL.Text = ELeaveSession.ExcEntQuest; }
                                        }
                                    }
                                }
                                this.CloseDB();
                                return;
                            }
                        }
                        else
                        {
                            // Within the limit: the check is repeated against sEntitlement itself.
                            // A negative lblAdvOn is added back and this code's pending days are
                            // subtracted, with SICK added for HOSP. The HOSP-limit adjustment from
                            // above is not applied here.
                            sAdjust = sEntitlement;
                            if (Convert.ToDouble(lblAdvOn.Text) < 0) { sAdjust = Convert.ToString(Convert.ToDouble(sAdjust) - Convert.ToDouble(lblAdvOn.Text)); }
                            dLeaveSum = GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, txtLeaveCode.Text, lblID.Text, lblMethod.Text);
                            if (ELeaveSession.HospSick == "1" && txtLeaveCode.Text == "HOSP" && txtBalance.Text != "")
                                dLeaveSum += GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, "SICK", lblID.Text, lblMethod.Text);
                            sAdjust = Convert.ToString(Convert.ToDouble(sAdjust) - dLeaveSum);
                            // Same outcome rules as above: the save proceeds only if conversion is
                            // accepted. Otherwise it prompts, may reveal trConvertNPL for ANNU,
                            // and stops.
                            if (dSumDay > Convert.ToDouble(sAdjust))
                            {
                                ExceedDay = Math.Round(dSumDay - Convert.ToDouble(sAdjust), 2);
                                if (trConvertNPL.Visible && rbConvertNPL1.Checked && ExceedDay > 0)
                                { }
                                else
                                {
                                    sPHide = "";
                                    if (ELeaveSession.ExcDayBalMsg != "")
                                    {
                                        sPHide = ELeaveSession.ExcDayBalMsg;
                                        sPHide = sPHide.Replace("<#NO_APPLIED_DAY>", dSumDay.ToString());
                                        sPHide = sPHide.Replace("<#NO_PENDING_DAY>", dLeaveSum.ToString());
                                    }
                                    else
                                    {
                                        sPHide = "Leave applied has exceeded entitlement. ";
                                        sPHide += "Please apply No Pay Leave for exceeded leave.";
                                        if (dLeaveSum.ToString() != "0")
                                            sPHide += "(" + dLeaveSum.ToString() + " day(s) " + ELeaveSession.PendingText.ToLower() + " for approval) ";
                                    }
                                    MsgBox.MsgPrompt(this, sPHide);
                                    if (ELeaveSession.ExcEntToNpl == "1")
                                    {
                                        if (!trConvertNPL.Visible)
                                        {
                                            if (txtLeaveCode.Text == "ANNU")
                                            {
                                                trConvertNPL.Visible = true;
                                                if (ELeaveSession.ExcEntQuest != "") { lblConvertNPL.Text = ELeaveSession.ExcEntQuest; }
                                            }
                                        }
                                    }
                                    this.CloseDB();
                                    return;
                                }
                            }
                            // The CODE row of this leave code may name another code in N1CLAIM.
                            // When it does, the application is also checked against that code's
                            // monthly balance, less the pending days of the other codes sharing
                            // the same N1CLAIM and of the named code. sEntpSubSql is appended as
                            // further filter text.
                            string sLeaveCodeClaim = "";
                            DataTable dtLeaveCodeClaim = new DataTable();
                            sSQL = "select N1CLAIM from CODE where CODE = '" + SqlQuote(txtLeaveCode.Text) + "' and CATEGORY = 'LEA' " + sEntpSubSql;
                            dtLeaveCodeClaim.Clear();
                            // OpenTable with a name fills DbConn.dbDataSet under "dtCode", and the
                            // table is taken from there. The reverse lookup below reuses the same
                            // name.
                            bAvail = DbConn.OpenTable(sSQL, "dtCode");
                            dtLeaveCodeClaim = DbConn.dbDataSet.Tables["dtCode"];
                            if (!bAvail)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                this.CloseDB();
                                return;
                            }
                            if (dtLeaveCodeClaim.Rows.Count > 0)
                                sLeaveCodeClaim = dtLeaveCodeClaim.Rows[0]["N1CLAIM"].ToString().Trim();
                            if (sLeaveCodeClaim != "")
                            {
                                if (ELeaveSession.SetEntpLvl != "")
                                {
                                    // With SetEntpLvl set, the named code's balances are
                                    // recalculated before its TXBALANCE is read.
                                    adpLeave.LeaveRecalculation(ref DbConn, txtEmpNo.Text, sLeaveCodeClaim, NewYear);
                                }
                                double dEntitlement = 0;
                                string tPeriod = NewMonth;
                                objLeaveClass = new LeaveClass();
                                objLeaveClass.LeaveCode = sLeaveCodeClaim;
                                objLeaveClass.wdcStartDate = txtStartDate.Text;
                                objLeaveClass.lblConfirmationDate = lblConfirmationDate.Text;
                                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                                objLeaveClass.lblAdvEntLv = lblAdvEntLv.Text;
                                objLeaveClass.DecYtd = this.lblDecYtd.Text;
                                if (lblEntMethod.Text != "") { objLeaveClass.DecYtd = lblEntMethod.Text; }
                                // tPeriod starts as NewMonth and GetEntMonth turns it into the
                                // entitlement month for the named code. Only that month's
                                // TXBALANCE is read, and a missing row leaves dEntitlement at 0.
                                adpLeave.GetEntMonth(ref tPeriod, objLeaveClass);
                                string tPeriodSQL = "and MONTH = '" + tPeriod + "'";
                                sSQL = "select TXBALANCE from EMP_LVTX where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and LEAVE_CODE = '" + sLeaveCodeClaim + "' and YEAR = '" + NewYear + "' " + tPeriodSQL;
                                bAvail = DbConn.OpenTable(sSQL, "dtEmpLvtx");
                                DataTable dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                                if (!bAvail)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    this.CloseDB();
                                    return;
                                }
                                if (dtEmpLvtx.Rows.Count > 0)
                                    dEntitlement = Convert.ToDouble(dtEmpLvtx.Rows[0]["TXBALANCE"].ToString().Trim());
                                // GrpAdvLv is a comma list of entries split on ':' into named
                                // code, amount and applying code. An entry X:2:Y adds 2 to
                                // dEntitlement when X is the named code and Y the code being
                                // applied for. Entries whose amount is not numeric add nothing.
                                if (ELeaveSession.GrpAdvLv != "")
                                {
                                    foreach (var x in ELeaveSession.GrpAdvLv.Split(','))
                                        if (x.Split(':')[0] == sLeaveCodeClaim && x.Split(':')[2] == txtLeaveCode.Text
                                            && Lorrerex.DataUtil.Misc.IsDouble(x.Split(':')[1])) dEntitlement += x.Split(':')[1].ToDouble();
                                }
                                // dLeaveSum2 sums the pending days of every other code with the
                                // same N1CLAIM, leaving out the code being applied for.
                                double dLeaveSum2 = 0;
                                dtLeaveCodeClaim = new DataTable();
                                sSQL = "select CODE from CODE where N1CLAIM = '" + sLeaveCodeClaim + "' and CODE <> '" + SqlQuote(txtLeaveCode.Text) + "' and CATEGORY = 'LEA' " + sEntpSubSql;
                                bAvail = DbConn.OpenTable(sSQL, ref dtLeaveCodeClaim);
                                if (!bAvail)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    this.CloseDB();
                                    return;
                                }
                                foreach (DataRow dr in dtLeaveCodeClaim.Rows)
                                    dLeaveSum2 += GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, dr["CODE"].ToString().Trim(), lblID.Text, lblMethod.Text);

                                // dLeaveSum already holds this code's pending days, and the named
                                // code's own pending days join it except for SICK or HOSP with
                                // HospSick "1". For example, an entitlement of 10 with 2 pending
                                // elsewhere and 3 here leaves 5, so applying 6 gives ExceedDay 1.
                                if (ELeaveSession.HospSick != "1" || (txtLeaveCode.Text != "SICK" && txtLeaveCode.Text != "HOSP"))
                                    dLeaveSum += GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, sLeaveCodeClaim, lblID.Text, lblMethod.Text);
                                if (dSumDay > dEntitlement - dLeaveSum2 - dLeaveSum)
                                {
                                    ExceedDay = Math.Round(dSumDay - (dEntitlement - dLeaveSum2 - dLeaveSum), 2);
                                    if (trConvertNPL.Visible && rbConvertNPL1.Checked && ExceedDay > 0)
                                    { }
                                    else
                                    {
                                        // This message has no ExcDayBalMsg form. It reports the
                                        // combined pending days of the sharing codes and this
                                        // code.
                                        sPHide = "";
                                        sPHide = "Leave applied has exceeded entitlement. ";
                                        if (Convert.ToString(dLeaveSum2 + dLeaveSum) != "0")
                                            sPHide += "(" + Convert.ToString(dLeaveSum2 + dLeaveSum) + " day(s) " + ELeaveSession.PendingText.ToLower() + " for approval). ";
                                        MsgBox.MsgPrompt(this, sPHide);
                                        if (ELeaveSession.ExcEntToNpl == "1")
                                        {
                                            if (!trConvertNPL.Visible)
                                            {
                                                if (txtLeaveCode.Text == "ANNU")
                                                {
                                                    trConvertNPL.Visible = true;
                                                    if (ELeaveSession.ExcEntQuest != "") { lblConvertNPL.Text = ELeaveSession.ExcEntQuest; }
                                                }
                                            }
                                        }
                                        this.CloseDB();
                                        return;
                                    }
                                }
                            }

                            // Reverse relation: if some code names this one in N1CLAIM, the first
                            // such code's pending days are added. The application is then checked
                            // against txtBalance, provided that box holds a number.
                            sLeaveCodeClaim = "";
                            sSQL = "select CODE from CODE where N1CLAIM = '" + SqlQuote(txtLeaveCode.Text) + "' and CATEGORY = 'LEA' " + sEntpSubSql;
                            dtLeaveCodeClaim.Clear();
                            bAvail = DbConn.OpenTable(sSQL, "dtCode");
                            dtLeaveCodeClaim = DbConn.dbDataSet.Tables["dtCode"];
                            if (!bAvail)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                this.CloseDB();
                                return;
                            }
                            if (dtLeaveCodeClaim.Rows.Count > 0)
                                sLeaveCodeClaim = dtLeaveCodeClaim.Rows[0]["CODE"].ToString().Trim();
                            if (sLeaveCodeClaim != "" && txtBalance.Text.IsDouble())
                            {
                                if (ELeaveSession.SetEntpLvl != "")
                                {
                                    adpLeave.LeaveRecalculation(ref DbConn, txtEmpNo.Text, sLeaveCodeClaim, NewYear);
                                }
                                string dBalance = txtBalance.Text;
                                // dBalance is treated as sAdjust was above. A negative lblAdvOn is
                                // added back and, unless NegEntt is "1", the result is capped at
                                // sEntitlement.
                                if (Convert.ToDouble(lblAdvOn.Text) < 0) { dBalance = Convert.ToString(Convert.ToDouble(dBalance) - Convert.ToDouble(lblAdvOn.Text)); }
                                if (ELeaveSession.NegEntt != "1")
                                {
                                    if (Lorrerex.DataUtil.Misc.IsDouble(dBalance) && Lorrerex.DataUtil.Misc.IsDouble(sEntitlement))
                                        if (dBalance.ToDouble() > sEntitlement.ToDouble()) { dBalance = sEntitlement.Trim(); }
                                }

                                // dLeaveSum keeps everything gathered above, so it may already
                                // include the N1CLAIM target's pending days from the previous
                                // block.
                                if (ELeaveSession.HospSick != "1" || (txtLeaveCode.Text != "SICK" && txtLeaveCode.Text != "HOSP"))
                                    dLeaveSum += GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, sLeaveCodeClaim, lblID.Text, lblMethod.Text);
                                // For example, a balance of 8 with 3 pending leaves 5, so applying
                                // 5.5 gives ExceedDay 0.5. The message mentions pending days only
                                // when dLeaveSum is above zero.
                                if (dSumDay > dBalance.ToDouble() - dLeaveSum)
                                {
                                    ExceedDay = Math.Round(dSumDay - (dBalance.ToDouble() - dLeaveSum), 2);
                                    if (trConvertNPL.Visible && rbConvertNPL1.Checked && ExceedDay > 0)
                                    { }
                                    else
                                    {
                                        sPHide = "";
                                        sPHide = "Leave applied has exceeded entitlement. ";
                                        if (dLeaveSum > 0)
                                            sPHide += "(" + Convert.ToString(dLeaveSum) + " day(s) " + ELeaveSession.PendingText.ToLower() + " for approval). ";
                                        MsgBox.MsgPrompt(this, sPHide);
                                        if (ELeaveSession.ExcEntToNpl == "1")
                                        {
                                            if (!trConvertNPL.Visible)
                                            {
                                                if (txtLeaveCode.Text == "ANNU")
                                                {
                                                    trConvertNPL.Visible = true;
                                                    if (ELeaveSession.ExcEntQuest != "") { lblConvertNPL.Text = ELeaveSession.ExcEntQuest; }
                                                }
                                            }
                                        }
                                        this.CloseDB();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else if (lblMethod.Text == "H")
                    {
                        // Hour method: the arithmetic matches the day branch but uses dSumHour.
                        // There is no conversion path and ExceedDay is never set, so any excess
                        // stops the save.
                        if (Convert.ToDouble(lblAdvOn.Text) < 0) { sAdjust = Convert.ToString(Convert.ToDouble(sAdjust) - Convert.ToDouble(lblAdvOn.Text)); }
                        double dLeaveSum = GetNoOfDayHourInPending(NewYear, txtEmpNo.Text, txtLeaveCode.Text, lblID.Text, lblMethod.Text);
                        sAdjust = Convert.ToString(Convert.ToDouble(sAdjust) - dLeaveSum);
                        if (string.IsNullOrEmpty(sEntitlement)) { sEntitlement = sAdjust; }

                        Boolean IsExc = false;
                        if (ELeaveSession.NegEntt == "1")
                        {
                            if (dSumHour > Convert.ToDouble(sAdjust)) IsExc = true;
                        }
                        else
                        {
                            if (dSumHour > Convert.ToDouble(sAdjust) || dSumHour > Convert.ToDouble(sEntitlement)) IsExc = true;
                            else if (dSumHour > Convert.ToDouble(sAdjust)) IsExc = true;
                        }
                        if (IsExc)
                        {
                            sPHide = "";
                            // <#NO_APPLIED_HR> in ExcHrBalMsg is replaced by the hours applied.
                            if (ELeaveSession.ExcHrBalMsg != "")
                            {
                                sPHide = ELeaveSession.ExcHrBalMsg;
                                sPHide = sPHide.Replace("<#NO_APPLIED_HR>", dSumHour.ToString());
                            }
                            else
                            {
                                sPHide = "Leave applied has exceeded entitlement. ";
                                sPHide += "Please apply No Pay Hour for exceeded leave.";
                            }
                            MsgBox.MsgPrompt(this, sPHide);
                            this.CloseDB();
                            return;
                        }
                    }
                }
            }

            // Second pass: the totals are rebuilt from the grid, and rows of exactly 0.5 day are
            // counted as half days for the LimitHalfDay rule.
            dSumDay = 0; dSumHour = 0;
            int chkHalfDay = 0;
            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                if (((DropDownList)(DataGrid1.Items[i].Cells[3].FindControl("ddlDay"))).SelectedValue.Trim() != "")
                    dDay = Convert.ToDouble(((DropDownList)(DataGrid1.Items[i].Cells[3].FindControl("ddlDay"))).SelectedValue.Trim());
                else
                    dDay = 0;
                if (((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim() != "")
                {
                    sHalf = ((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim();
                    // Only the first comma part of ddlHour counts here, and a plain value is read
                    // whole.
                    if (sHalf.Contains(","))
                    {
                        string[] sHalf2 = sHalf.Split(',');
                        for (int j = 0; j < sHalf2.Length; j++)
                            if (j == 0 && !string.IsNullOrEmpty(sHalf2[j])) { dHour = Convert.ToDouble(sHalf2[j]); }
                    }
                    else
                        dHour = Convert.ToDouble(((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim());
                }
                else
                    dHour = 0;
                if (dDay == 0.5)
                { chkHalfDay++; }
                dSumDay += dDay;
                dSumHour += dHour;
            }

            // All three LimitHalfDay settings must be present, and the leave code must be found in
            // LimitHalfDayCd by the comma-aware Contains call. Half days already recorded between
            // StartPeriod and EndPeriod plus those in this request may not exceed LimitHalfDay. A
            // limit of 4 with 3 recorded and 2 requested gives 5, which stops the save.
            if (ELeaveSession.LimitHalfDay != "" && ELeaveSession.LimitHalfDayMsg != "" && ELeaveSession.LimitHalfDayCd != "")
            {
                if (ELeaveSession.LimitHalfDayCd.Contains(txtLeaveCode.Text, ','))
                {
                    int rVal = adpLeave.CountHalfDay(ref DbConn, txtEmpNo.Text, txtLeaveCode.Text, StartPeriod.ToDateTime(), EndPeriod.ToDateTime());
                    if (rVal + chkHalfDay > ELeaveSession.LimitHalfDay.ToInt())
                    {
                        MsgBox.MsgPrompt(this, ELeaveSession.LimitHalfDayMsg);
                        this.CloseDB();
                        return;
                    }
                }
            }

            // lblMaxDayPerApp caps days per application for methods other than "H", and an
            // application of zero days is not checked. For "H" the same label caps hours, falling
            // back to MaxHrPerDay when the label is empty.
            if (!string.IsNullOrEmpty(lblMaxDayPerApp.Text) && lblMethod.Text != "H")
            {
                if (lblMaxDayPerApp.Text != "" && dSumDay > 0)
                {
                    if (Convert.ToDouble(lblMaxDayPerApp.Text) < dSumDay)
                    {
                        MsgBox.MsgPrompt(this, "Please apply not more than " + lblMaxDayPerApp.Text + " days for " + txtLeaveCode.Text.Trim() + ".");
                        this.CloseDB();
                        return;
                    }
                }
            }
            if (lblMethod.Text == "H")
            {
                if (dSumHour > 0)
                {
                    if (lblMaxDayPerApp.Text != "")
                    {
                        if (Convert.ToDouble(lblMaxDayPerApp.Text) < dSumHour)
                        {
                            MsgBox.MsgPrompt(this, "Please apply not more than " + lblMaxDayPerApp.Text + " hours for " + txtLeaveCode.Text.Trim() + ".");
                            this.CloseDB();
                            return;
                        }
                    }
                    else if (ELeaveSession.MaxHrPerDay != "")
                    {
                        if (Convert.ToDouble(ELeaveSession.MaxHrPerDay) < dSumHour)
                        {
                            MsgBox.MsgPrompt(this, "Please apply not more than " + ELeaveSession.MaxHrPerDay + " hours for " + txtLeaveCode.Text.Trim() + ".");
                            this.CloseDB();
                            return;
                        }
                    }
                }
            }

            // The third pass writes the rows, so the totals and sAmPM are rebuilt. After the loop,
            // sAmPM holds the last row's value, which the header uses for single-row requests.
            dSumDay = 0; dSumHour = 0;
            sAmPM = "";
            // && binds tighter than ||. The request is auto-approved when the user is lblSup1 with
            // no second supervisor, and either it is not a modification or it is one and
            // SupModAppr is "1".
            if (LoginSession.EmpNo == lblSup1.Text && lblSup2.Text == "" && (lblModify.Text == "1" && ELeaveSession.SupModAppr == "1" || lblModify.Text != "1"))
                lblAutoApproved.Text = "1";
            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                dDay = 0;
                dHour = 0;
                sHalf = "";
                sAmPM = "";
                sHide = "";
                string sPeriod2 = "";
                // GetPeriod derives the period for each row date from its year and month parts. A
                // failure stops the save even if earlier rows in this loop were already written.
                if (!adpLeave.GetPeriod(ref DbConn, txtLeaveCode.Text.Trim(), DataGrid1.Items[i].Cells[2].Text.Trim(), DataGrid1.Items[i].Cells[2].Text.Trim().GetDayMonthYear("yy"), DataGrid1.Items[i].Cells[2].Text.Trim().GetDayMonthYear("mm"), out sPeriod2))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    this.CloseDB();
                    return;
                }
                if (((DropDownList)(DataGrid1.Items[i].Cells[3].FindControl("ddlDay"))).SelectedValue.Trim() != "")
                {
                    dDay = Convert.ToDouble(((DropDownList)(DataGrid1.Items[i].Cells[3].FindControl("ddlDay"))).SelectedValue.Trim());
                    sAmPM = ((DropDownList)(DataGrid1.Items[i].Cells[4].FindControl("ddlAMPM"))).SelectedValue.Trim();
                }
                if (((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim() != "")
                {
                    sHalf = ((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim();
                    // The comma form of ddlHour holds hours, then AM/PM, then a value stored in
                    // SHIFT, so "4,AM,X" gives 4 hours, AM and SHIFT X. A plain value takes AM/PM
                    // from ddlAMPM instead.
                    if (sHalf.Contains(","))
                    {
                        string[] sHalf2 = sHalf.Split(',');
                        for (int j = 0; j < sHalf2.Length; j++)
                        {
                            if (j == 0 && !string.IsNullOrEmpty(sHalf2[j])) { dHour = Convert.ToDouble(sHalf2[j]); }
                            else if (j == 1 && !string.IsNullOrEmpty(sHalf2[j])) { sAmPM = sHalf2[j]; }
                            else if (j == 2 && !string.IsNullOrEmpty(sHalf2[j])) { sHide = sHalf2[j]; }
                        }
                    }
                    else
                    {
                        dHour = Convert.ToDouble(((DropDownList)(DataGrid1.Items[i].Cells[5].FindControl("ddlHour"))).SelectedValue.Trim());
                        sAmPM = ((DropDownList)(DataGrid1.Items[i].Cells[4].FindControl("ddlAMPM"))).SelectedValue.Trim();
                    }
                }
                dSumDay += dDay;
                dSumHour += dHour;

                // A row with neither days nor hours is deleted from LEAV_TRX for that date and
                // record ID instead of being updated.
                if (dDay == 0 && dHour == 0)
                {
                    sSQL = "DELETE FROM LEAV_TRX where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and DATE = '" + DataGrid1.Items[i].Cells[2].Text.Trim().GetAdsDate() + "' and ID = " + DataGrid1.Items[0].Cells[0].Text.Trim();
                    bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                    if (!bAvail)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                }
                else
                {
                    // sOtherCol2 lists the columns this update touches and grows in the same
                    // branches as sSQL. The matching values are also set on a LeavTrxItem.
                    string sOtherCol2 = "EMPCODE,AUTOINC,ID,DAY,HOUR,AM_PM";
                    var obj = new Engine.Leave.Class.LeavTrxItem(DataGrid1.Items[0].Cells[0].Text.Trim().ToInt(),
                        DataGrid1.Items[i].Cells[2].Text.Trim().GetAdsDate(), sAmPM, dDay);
                    sSQL = "update LEAV_TRX set DAY = " + dDay + ",HOUR = " + dHour + ",AM_PM= '" + SqlQuote(sAmPM) + "',SHIFT= '" + SqlQuote(sHide) + "',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' ";

                    obj.Hour = dHour;
                    // APPROVED becomes 'Y' for auto-approval and 'c' otherwise.
                    if (lblAutoApproved.Text == "1") { sSQL += ",APPROVED = 'Y' "; }
                    else { sSQL += ",APPROVED = 'c' "; }
                    // With EditDtlPay "1", period, cycle and C_L_TYPE come from the row's text
                    // boxes. When RunePayroll is set, PERIOD still comes from GetPeriod and the
                    // boxes fill PAY_PERIOD and PAY_CYCLE. Without EditDtlPay only PERIOD is set.
                    if (ELeaveSession.EditDtlPay == "1")
                    {
                        if (LoginSession.RunePayroll != "")
                        {
                            sOtherCol2 += ",PERIOD,PAY_PERIOD,PAY_CYCLE";
                            sSQL += ",PERIOD = '" + sPeriod2 + "' ";
                            sSQL += ",PAY_PERIOD = '" + SqlQuote(((TextBox)(DataGrid1.Items[i].Cells[7].FindControl("txtPeriod"))).Text.Trim()) + "' ";
                            sSQL += ",PAY_CYCLE = '" + SqlQuote(((TextBox)(DataGrid1.Items[i].Cells[8].FindControl("txtCycle"))).Text.Trim()) + "' ";
                            obj.Period = sPeriod2;
                            obj.PayPeriod = ((TextBox)(DataGrid1.Items[i].Cells[7].FindControl("txtPeriod"))).Text.Trim();
                            obj.PayCycle = ((TextBox)(DataGrid1.Items[i].Cells[8].FindControl("txtCycle"))).Text.Trim();
                        }
                        else
                        {
                            sOtherCol2 += ",PERIOD,CYCLE";
                            sSQL += ",PERIOD = '" + SqlQuote(((TextBox)(DataGrid1.Items[i].Cells[7].FindControl("txtPeriod"))).Text.Trim()) + "' ";
                            sSQL += ",CYCLE = '" + SqlQuote(((TextBox)(DataGrid1.Items[i].Cells[8].FindControl("txtCycle"))).Text.Trim()) + "' ";
                            obj.Period = ((TextBox)(DataGrid1.Items[i].Cells[7].FindControl("txtPeriod"))).Text.Trim();
                            obj.Cycle = ((TextBox)(DataGrid1.Items[i].Cells[8].FindControl("txtCycle"))).Text.Trim();
                        }
                        sOtherCol2 += ",C_L_TYPE";
                        sSQL += ",C_L_TYPE = '" + SqlQuote(((TextBox)(DataGrid1.Items[i].Cells[9].FindControl("txtCLType"))).Text.Trim()) + "' ";
                        obj.CLType = ((TextBox)(DataGrid1.Items[i].Cells[9].FindControl("txtCLType"))).Text.Trim();
                    }
                    else
                    {
                        sOtherCol2 += ",PERIOD";
                        sSQL += ",PERIOD = '" + sPeriod2 + "' ";
                        obj.Period = sPeriod2;
                    }

                    string sOtherCol2SQL = "SELECT " + sOtherCol2 + " FROM LEAV_TRX ";
                    sSQL += " where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and DATE = '" + DataGrid1.Items[i].Cells[2].Text.Trim().GetAdsDate() + "' and ID = " + DataGrid1.Items[0].Cells[0].Text.Trim();
                    sOtherCol2SQL += " where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and DATE = '" + DataGrid1.Items[i].Cells[2].Text.Trim().GetAdsDate() + "' and ID = " + DataGrid1.Items[0].Cells[0].Text.Trim();
                    // Outside modify mode only rows still marked 'F' are read and updated, so rows
                    // in any other state keep their values.
                    if (lblModify.Text != "1")
                    {
                        sSQL += " and APPROVED = 'F'";
                        sOtherCol2SQL += " and APPROVED = 'F'";
                    }
                    DataTable DT2 = new DataTable();

                    // The current values of the touched columns are read into DT2 before the
                    // update runs. A read failure stops the save before this row is written.
                    if (!DbConn.OpenTable(sOtherCol2SQL, ref DT2))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }

                    bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                    if (!bAvail)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                    DT2.Clear();
                    DT2.Dispose();
                }
            }
            // The header AMPM is cleared unless the request has one row and is under a day, or has
            // one row under method "H". In those cases it takes that row's AM/PM.
            String sSQLConcat = ",AMPM = ''";
            if (dSumDay < 1 && DataGrid1.Items.Count == 1) { sSQLConcat = ",AMPM = '" + SqlQuote(sAmPM) + "'"; }
            if (lblMethod.Text == "H" && DataGrid1.Items.Count == 1) { sSQLConcat = ",AMPM = '" + SqlQuote(sAmPM) + "'"; }
            // The EMPLEAVE header, keyed by an AUTOINC equal to the grid ID, gets the rebuilt
            // totals and today's date as yyyy-MM-dd.
            sSQL = "update EMPLEAVE set DAY = " + dSumDay + ",HOUR = " + dSumHour + sSQLConcat + ",MODIFIED_DATE = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + DataGrid1.Items[0].Cells[0].Text.Trim();
            bAvail = DbConn.ExecuteNonQuery(sSQL, false);
            if (!bAvail)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                this.CloseDB();
                return;
            }
            // Auto-approval optionally logs action "2" with the client address through
            // SaveLeaveLog, then sets APRROVED to 'Y' with an approval date. Otherwise APRROVED is
            // cleared. Outside modify mode only a header still at 'F' changes.
            if (lblAutoApproved.Text == "1")
            {
                if (ELeaveSession.LeaveLog == "1")
                {
                    objLeaveClass.lblID = DataGrid1.Items[0].Cells[0].Text.Trim();
                    objLeaveClass.Action = "2";
                    objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                    objLeaveClass.Page = "Leave Edit Dtl";
                    objLeaveClass.Button = "";
                    if (!adpLeave.SaveLeaveLog(ref DbConn, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                }
                sSQL = "update EMPLEAVE set APRROVED = 'Y',MODIFIED_DATE = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "',APPROVED_DATE = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + DataGrid1.Items[0].Cells[0].Text.Trim();
            }
            else
            {
                sSQL = "update EMPLEAVE set APRROVED = '',MODIFIED_DATE = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + DataGrid1.Items[0].Cells[0].Text.Trim();
            }
            if (lblModify.Text != "1") { sSQL += " and APRROVED = 'F'"; }
            bAvail = DbConn.ExecuteNonQuery(sSQL, false);
            if (!bAvail)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                this.CloseDB();
                return;
            }
            // The leave code is reread from grid cell 1 and the leave year worked out again,
            // because NewYear is needed here even when the entitlement block was skipped for
            // lblAdvOn "1".
            sLeaveCode = DataGrid1.Items[0].Cells[1].Text.Trim();
            objLeaveClass.lblVarBudget = lblVarBudget.Text;
            objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(sLeaveCode, lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
            objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
            objLeaveClass.lblChangeDate = lblChangeDate.Text;
            objLeaveClass.Page = "";
            if (!adpLeave.GetAnnYearMonth(ref DbConn, sLeaveCode, txtStartDate.Text, out NewYear, out NewMonth, out StartPeriod, out EndPeriod, objLeaveClass))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                this.CloseDB();
                return;
            }

            // Balances are rebuilt after the write. CalculateEntitlementLeaveAdd is used when
            // SetEntpLvl is empty, and LeaveRecalculation otherwise, whose result is not checked.
            if (ELeaveSession.SetEntpLvl == "")
            {
                if (!adpLeave.CalculateEntitlementLeaveAdd(ref DbConn, NewYear, txtEmpNo.Text, sLeaveCode, sEntpSubSql))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    this.CloseDB();
                    return;
                }
            }
            else
                adpLeave.LeaveRecalculation(ref DbConn, txtEmpNo.Text, sLeaveCode, NewYear);

            // A positive ExceedDay here means the user accepted conversion. Every EMPLEAVE row
            // whose ID equals the grid ID is copied, and the copy becomes an NPL record of
            // ExceedDay days. The original keeps dSumDay minus ExceedDay, so 5 days with ExceedDay
            // 1.5 leaves 3.5.
            if (ExceedDay > 0)
            {
                string sAutoInc = "", sStartDate = "", sEndDate = "";
                //insert data into empleave
                sSQL = "INSERT INTO EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,"
                        + "AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,"
                        + "HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,"
                        + "COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,"
                        + "STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,"
                        + "cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,"
                        + "TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,"
                        + "AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,"
                        + "SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5)"
                        + " SELECT EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,"
                        + "AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,"
                        + "HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,"
                        + "COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,"
                        + "STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,"
                        + "cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,"
                        + "TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,"
                        + "AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,"
                        + "SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5 FROM EMPLEAVE WHERE ID = " + DataGrid1.Items[0].Cells[0].Text.Trim();
                bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                if (!bAvail)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }

                DataTable Tables = new DataTable();
                // The copy is identified as the row with the highest AUTOINC for the employee, and
                // its AUTOINC and END_DATE drive the updates below.
                sSQL = "select top 1 * from EMPLEAVE where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' order by AUTOINC desc";
                bAvail = DbConn.FillTable(sSQL, false, ref Tables);
                if (!bAvail)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
                if (Tables.Rows.Count > 0)
                {
                    DataRow row = Tables.Rows[0];
                    sAutoInc = row["AUTOINC"].ToString().Trim();
                    sEndDate = row["END_DATE"].ToString().Trim().GetDateStr();
                }
                Tables.Dispose();
                // The NPL part starts RoundUp(ExceedDay) days before the copied END_DATE. The date
                // is formatted as dd-MM-yyyy and passed through GetAdsDate, and the original's
                // END_DATE is set to the same value.
                sStartDate = (Convert.ToDateTime(sEndDate).AddDays(Lorrerex.DataUtil.Misc.RoundUp(ExceedDay) * -1)).ToString("dd-MM-yyyy").GetAdsDate();
                // Setting ID = AUTOINC gives the copy its own record ID, separate from the
                // original's, so its LEAV_TRX rows can be moved onto it.
                sSQL = "update EMPLEAVE set ID = AUTOINC , LEAVE_CODE='NPL', START_DATE='" + sStartDate + "', DAY=" + ExceedDay + " where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and AUTOINC = " + sAutoInc + "";
                bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                if (!bAvail)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
                double dMyDay = Math.Round(dSumDay - ExceedDay, 2);
                sSQL = "update EMPLEAVE set END_DATE = '" + sStartDate + "' , DAY=" + dMyDay + " where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and AUTOINC = " + DataGrid1.Items[0].Cells[0].Text.Trim() + "";
                bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                if (!bAvail)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
                DataTable Tables2 = new DataTable();
                sSQL = "select * from LEAV_TRX where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' and ID = " + DataGrid1.Items[0].Cells[0].Text.Trim() + " order by [DATE] desc";
                bAvail = DbConn.FillTable(sSQL, false, ref Tables2);
                if (!bAvail)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
                #region update leav_trx
                // LEAV_TRX rows are walked from the latest date backwards, moving whole days to
                // the NPL record until dCutDay runs out. With ExceedDay 1.5 and latest rows of 1
                // and 1 day, the first row moves and 0.5 remains. The second row is then reduced
                // to 0.5, and an NPL row of 0.5 is inserted for the same date.
                double dCutDay = ExceedDay;
                foreach (DataRow row in Tables2.Rows)
                {
                    dMyDay = Convert.ToDouble(row["DAY"].ToString().Trim());
                    string dateLT = row["DATE"].ToString().Trim().GetAdsDate();
                    // A row of 0 days also meets this test and is moved to NPL without reducing
                    // dCutDay.
                    if (dCutDay >= dMyDay && dCutDay > 0)
                    {
                        dCutDay = dCutDay - dMyDay;
                        sSQL = "update LEAV_TRX set LEAVE_CODE='NPL',ID = " + sAutoInc + ",LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "'" +
                            "  where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' AND [DATE]='" + dateLT + "' and ID = " + DataGrid1.Items[0].Cells[0].Text.Trim() + "";
                        bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                        if (!bAvail)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            this.CloseDB();
                            return;
                        }
                    }
                    else if (dCutDay < dMyDay && dCutDay > 0)
                    {
                        dMyDay = Math.Round(dMyDay - dCutDay, 2);
                        sSQL = "update LEAV_TRX set DAY=" + dMyDay + ",LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "'" +
                            "  where EMPCODE = '" + SqlQuote(txtEmpNo.Text) + "' AND [DATE]='" + dateLT + "'  and ID = " + DataGrid1.Items[0].Cells[0].Text.Trim() + "";
                        bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                        if (!bAvail)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            this.CloseDB();
                            return;
                        }

                        #region insert into leav_trx
                        // Empty IDLIEU, TRN_ID and CANNUID values are written as SQL null. The
                        // other columns are copied from the split row, with DAY set to the cut
                        // part and HOUR set to 0.
                        string sIDLIEU = row["IDLIEU"].ToString().Trim();
                        string sTRN_ID = row["TRN_ID"].ToString().Trim();
                        string sCANNUID = row["CANNUID"].ToString().Trim();
                        if (sIDLIEU == "")
                            sIDLIEU = "null";
                        if (sTRN_ID == "")
                            sTRN_ID = "null";
                        if (sCANNUID == "")
                            sCANNUID = "null";
                        sSQL = "INSERT INTO LEAV_TRX(LEAVE_CODE,EMPCODE,DATE,YEAR,MONTH,PERIOD,CYCLE,DAY,HOUR,APPROVED,C_L_TYPE,ID,IDLIEU,ETC_LINK,TRN_ID,CANNUID,SHIFT,HR_RECOMMEND,AM_PM,LOG_MSG) "
                            + "VALUES( 'NPL','" + SqlQuote(row["EMPCODE"].ToString().Trim()) + "','" + dateLT + "', " + row["YEAR"].ToString().Trim() + "," + row["MONTH"].ToString().Trim() + ",'" + SqlQuote(row["PERIOD"].ToString().Trim()) + "','" + SqlQuote(row["CYCLE"].ToString().Trim()) + "',"
                            + "" + Math.Round(dCutDay, 2) + ",0,'" + SqlQuote(row["APPROVED"].ToString().Trim()) + "','" + SqlQuote(row["C_L_TYPE"].ToString().Trim()) + "'," + sAutoInc + "," + sIDLIEU + ",'" + SqlQuote(row["ETC_LINK"].ToString().Trim()) + "'," + sTRN_ID + ","
                            + sCANNUID + ",'" + SqlQuote(row["SHIFT"].ToString().Trim()) + "','" + SqlQuote(row["HR_RECOMMEND"].ToString().Trim()) + "','" + SqlQuote(row["AM_PM"].ToString().Trim()) + "','UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "')";
                        bAvail = DbConn.ExecuteNonQuery(sSQL, false);
                        if (!bAvail)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            this.CloseDB();
                            return;
                        }
                        #endregion
                        // Only one row is ever split, so the loop ends after the partial cut.
                        dCutDay = 0;
                        break;
                    }
                }
                #endregion
                Tables2.Dispose();
            }
            #region send email or smtp, and find back information from database
            // When AlertPendDay is set, the loop counts whole days from today up to the start
            // date: a start three days ahead gives 3, and a start today or earlier gives 0. A
            // count above AlertPendDay, or BatchAlert "1", sets sSendGen to "0".
            if (ELeaveSession.AlertPendDay != "")
            {
                int iLvPely = 0;
                DateTime DateSelect = DateUtil.GetDate(txtStartDate.Text);
                for (DateTime day = DateTime.Now.Date; day < DateSelect; iLvPely++)
                {
                    day = day.AddDays(1);
                }
                if (iLvPely > Convert.ToInt16(ELeaveSession.AlertPendDay))
                    sSendGen = "0";
            }
            if (ELeaveSession.BatchAlert == "1")
                sSendGen = "0";
            // Notifications go out for modifications, or for non-supervisor users when sSendGen is
            // not "0". Pages "2" and "3" send nothing here.
            if ((LoginSession.ELeaveAccess != "sup" && sSendGen != "0") || lblModify.Text == "1")
            {
                if (lblPage.Text == "2" || lblPage.Text == "3")
                {
                }
                else
                {
                    // MailTemplate "1" sends a templated email with action Pending or AutoApproved
                    // through SendEmail. Otherwise NotifyWithMsg is used, and a false result stops
                    // before the redirect.
                    if (ELeaveSession.MailTemplate == "1")
                    {
                        string action = "Pending";
                        if (lblAutoApproved.Text == "1")
                            action = "AutoApproved";
                        objLeaveClass.lblID = lblID.Text;
                        objLeaveClass.Action = action;
                        objLeaveClass.Page = "Edit Details";
                        objLeaveClass.APPL_PHYSICAL_PATH = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                        objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                        objLeaveClass.Cancel = false;
                        objLeaveClass.Withdraw = false;
                        if (!adpLeave.SendEmail(ref DbConn, objLeaveClass))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            this.CloseDB();
                            return;
                        }
                    }
                    else
                    {
                        if (!NotifyWithMsg(txtEmpNo.Text.Trim(), lblID.Text))
                        {
                            this.CloseDB();
                            return;
                        }
                    }
                }
            }
            #endregion
            // Supervisors return to the approval view, and pages "2" and "3" go back to LeaveAdd,
            // carrying the oid query value or new=1. Everyone else goes to the leave view.
            if (LoginSession.ELeaveAccess == "sup")
            {
                LoginSession.Page = "Check/Approve Leave";
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?trans=Approve&emp_no=" + txtEmpNo.Text.Trim() + "&leave_code=" + sLeaveCode);
            }
            else
            {
                if (lblPage.Text == "2" || lblPage.Text == "3")
                {
                    LoginSession.Page = "Apply Leave";
                    string oid = "&new=1";
                    if (!string.IsNullOrEmpty(Request["oid"])) { oid = "&oid=" + Request["oid"]; }
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?leave_code=" + sLeaveCode +
                            "&id=" + lblID.Text + "&page=2" + oid);
                }
                else
                {
                    LoginSession.Page = "View Leave";
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?emp_no=" + txtEmpNo.Text.Trim() + "&leave_code=" + sLeaveCode);
                }
            }
            this.CloseDB();
        }
    }
}
