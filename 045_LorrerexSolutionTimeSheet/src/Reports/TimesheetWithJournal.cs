/*
 * Adds an OTHER_TIMINGS column to the timesheet built by the Timesheet base class. For each row
 * not flagged as SUM, it lists the journal clock times, comma-joined as HH:mm:ss, that fall in a
 * 24-hour window. The window starts at the row's DATE plus an offset taken from its shift's
 * DAY2_BT, or 6 hours by default. LoadData builds the query, gets the timesheet from GetTimeSheet,
 * and lets GetJournal fill it in place.
 */
using System;
using System.Linq;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using System.Data;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [ReportAttribute("TimesheetWithJournal")]
    public class TimesheetWithJournal : Timesheet
    {
        public override DataSet LoadData(IParam iparam)
        {
            var data = new DataSet();
            ReportParam param = (ReportParam)iparam;

            var queryItem = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup,
                PayPeriod = param.PayPeriod,
                PayCycle= param.PayCycle
            };

            // GetJournal changes this table in place and its return value is ignored; an early
            // null return still leaves OTHER_TIMINGS present but empty.
            var timeSheet = this.GetTimeSheet(param, queryItem);

            this.GetJournal(timeSheet, param);

            data.Tables.Add(timeSheet.Copy());
            return data;
        }

        protected DataTable GetJournal(DataTable timeSheet, IParam iparam)
        {

            #region column before mapping
            // Added before any early return, so the column exists even when no shifts or journal
            // rows are found.
            var dw = new DataColumn("OTHER_TIMINGS");
            timeSheet.Columns.Add(dw);
            #endregion

            var param = (ReportParam)iparam;
            var shHandler = new ShiftHandler(this.CredentialToken);
            var shParam = new ShiftParam();
            shParam.OrderBy = ShiftParam.OrderBys.WorkGroup_Shift_Weekday;
            shParam.Field = ShiftParam.Fields.ShiftTiming;
            
            var dtShift = shHandler.Get(shParam);

            // With no shift rows, every OTHER_TIMINGS cell stays DBNull.
            if (dtShift.Rows.Count == 0) { return null; }

            var jHandler = new JournalHandler(this.CredentialToken);
            var jParam = new JournalParam();
            jParam.OrderBy= JournalParam.OrderBys.EmpNo_DateTime;
            // The fetch runs from one day before StartDate to two days after EndDate. This covers
            // every per-row window, which can start before a row's DATE when the offset is
            // negative and ends a day after its start.
            jParam.Query.GreaterEqualDateTime = param.StartDate.AddDays(-1);
            jParam.Query.LesserEqualDateTime = param.EndDate.AddDays(2);
            if (!string.IsNullOrEmpty(param.EmpNo))
            {
                // EmpNo is a comma-separated list; an empty value adds no employee filter to the
                // query.
                jParam.Query.InEmpNo = param.EmpNo.Split(',').ToList();
            }

            var journal = jHandler.Get(jParam, null);

            if (journal.Rows.Count == 0) { return null; }

            foreach (DataRow dr in timeSheet.Rows)
            {
                // Rows with SUM equal to "1" are skipped and keep an empty OTHER_TIMINGS.
                if (dr["SUM"].ToTrim() == "1") {
                    continue;
                }
                // The first shift row matching both WORKGROUP and SHIFT, after trimming, supplies
                // the offset.
                var shift =
                    dtShift.AsEnumerable().Where(s => s.Field<string>("WORKGROUP").ToTrim() == dr["WORKGROUP"].ToTrim() && s.Field<string>("SHIFT").ToTrim() == dr["SHIFT"].ToTrim()).FirstOrDefault();

                TimeSpan? day2Bt = null;

                if (shift != null)
                {
                    day2Bt = shift.Field<TimeSpan?>("DAY2_BT");

                    // A DAY2_BT later than TIMEIN is negated, so the window starts before the
                    // row's date. With TIMEIN 08:00 and DAY2_BT 22:00, the window opens at 02:00
                    // on the previous day. If either value is null the comparison is false and no
                    // negation happens.
                    if (day2Bt > shift.Field<TimeSpan?>("TIMEIN"))
                    {
                        day2Bt = -day2Bt;
                    }

                }

                // Without a matching shift or DAY2_BT, a DATE at midnight gives a window from
                // 06:00 to 06:00 the next day.
                var time = day2Bt?? new TimeSpan(6,0,0);
                var stdt = dr["DATE"].ToDateTime().Add(time);

                // The window is half-open: a punch exactly at stdt counts, one exactly a day later
                // does not. Times keep the journal's EmpNo_DateTime order.
                var jLst = journal.AsEnumerable()
                       .Where(j => j.Field<string>("EMP_NO").ToTrim() == dr["EMP_NO"].ToTrim()
                            && j.Field<DateTime>("DATE_TIME").ToDateTime() >= stdt && j.Field<DateTime>("DATE_TIME").ToDateTime() < stdt.AddDays(1))
                       .Select(r => r.Field<DateTime>("DATE_TIME").ToDateTime().ToString("HH:mm:ss")).ToList();

                dr["OTHER_TIMINGS"] = string.Join(",", jLst);
            }
            return timeSheet;
            
        }
    }
}
