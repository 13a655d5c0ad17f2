/*
 * Reports, for each employee visible under the caller's timesheet role, the last punch of a window
 * that holds an odd number of punches around the chosen date, with its work group and shift.
 * LoadData loads the employees and adds columns for two days: the day before the chosen date and
 * the date itself. It fills each day's group and shift from the calendar and each day's boundary
 * time from shift timings, then counts journal punches within each day's window. The result is one
 * DATA table, and AddObjectToFlexcell passes the chosen date to the template as dd/MM/yyyy text.
 */
using System;
using System.Data;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using CalendarParam = Lorrerex.Solution.TimeSheet.Params.CalendarParam;
using EmpManager = Lorrerex.Solution.TimeSheet.Managers.EmpManager;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Shared.Reports.Report("CheckIn")]
    public class CheckIn : ReportItem
    {
        public override IControl GetControls<T>()
        {
            var ctrl = (ReportControl) base.GetControls<T>();
            ctrl.Date = true;
            return ctrl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam) iparam;
            var queryitem = new QueryItem
            {
                Emp = new EmpItem(),
                FlowType = "timesheet",
                Employees = param.EmpNo,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            var dt = new EmpManager(CredentialToken).GetByRole(queryitem);

            var col = dt.Columns;
            // Day one is the day before param.Date and day two is param.Date; for a chosen date of
            // the 10th, DATE1 is the 9th and DATE2 the 10th. DATE defaults to day one.
            col.Add(new DataColumn("DATE", typeof(DateTime)) { DefaultValue = param.Date.Date.AddDays(-1) });
            dt.Columns.Add("WGROUP");
            dt.Columns.Add("SHIFT");
            dt.Columns.Add("TIME", typeof(DateTime));
            col.Add(new DataColumn("DATE1", typeof(DateTime)){DefaultValue = param.Date.Date.AddDays(-1)});
            dt.Columns.Add("WORKGROUP1");
            dt.Columns.Add("SHIFT1");
            // Each day's boundary defaults to 06:00 of that day and is replaced below when a shift
            // timing is found. By default, day one's window runs from 06:00 on the 9th to 06:00 on
            // the 10th.
            col.Add(new DataColumn("DAY2_BT1", typeof(DateTime)){DefaultValue = param.Date.Date.AddDays(-1) + new TimeSpan(6, 0, 0)});
            dt.Columns.Add("TIME1", typeof(DateTime));
            col.Add(new DataColumn("DATE2", typeof(DateTime)){DefaultValue = param.Date.Date});
            dt.Columns.Add("WORKGROUP2");
            dt.Columns.Add("SHIFT2");
            col.Add(new DataColumn("DAY2_BT2", typeof(DateTime)){DefaultValue = param.Date.Date + new TimeSpan(6, 0, 0)});
            dt.Columns.Add("TIME2", typeof(DateTime));

            // The calendar covers both days, since each row's day-one and day-two group and shift
            // come from it.
            var calParam = new CalendarParam
            {
                Query =
                {
                    GreaterEqualDate = param.Date.AddDays(-1),
                    LesserEqualDate = param.Date
                },
                OrderBy = CalendarParam.OrderBys.EmpNo
            };
            var caldt = new CalendarHandler(CredentialToken).Get(calParam);

            var groupdt = new ShiftHandler(CredentialToken).Get(new ShiftParam
            {
                Field = ShiftParam.Fields.ShiftTiming,
                OrderBy = ShiftParam.OrderBys.WorkGroup_Shift_Weekday,
            });

            // Journal entries are loaded up to two days after the chosen date, so day two's
            // window, which ends one day after its boundary time, is fully covered.
            var fieldParam = new JournalParam
            {
                Query =
                {
                    GreaterEqualDateTime = param.Date.AddDays(-1), 
                    LesserEqualDateTime = param.Date.AddDays(2)
                },
                OrderBy = JournalParam.OrderBys.EmpNo_DateTime
            };

            var jdt = new JournalHandler(CredentialToken).Get(fieldParam);

            foreach (DataRow dr in dt.Rows)
            {
                // Calendar rows for this employee are matched to day one or day two by date; rows
                // on other dates are ignored.
                foreach (var dr1 in caldt.Select("EMP_NO='"+dr["EMP_NO"].ToTrim()+"'"))
                {
                    if (dr["DATE1"].ToDateTime() == dr1["DATE"].ToDateTime())
                    {
                        dr["WORKGROUP1"] = dr1["GROUP_CODE"].ToTrim();
                        dr["SHIFT1"] = dr1["SHIFT"].ToTrim();
                    }
                    else if (dr["DATE2"].ToDateTime() == dr1["DATE"].ToDateTime())
                    {
                        dr["WORKGROUP2"] = dr1["GROUP_CODE"].ToTrim();
                        dr["SHIFT2"] = dr1["SHIFT"].ToTrim();
                    }
                }

                // A shift timing for the exact weekday, written as the first three letters of the
                // English day name such as "Mon", is preferred; failing that, the timing with no
                // weekday is used.
                DataRow[] drsg = groupdt.Select("WORKGROUP = '" + dr["WORKGROUP1"].ToTrim() + "' AND SHIFT = '" +
                                               dr["SHIFT1"].ToTrim() + "' AND ISNULL(WDAY,'') = '" + dr["DATE1"].ToDateTime().DayOfWeek.ToString().Substring(0,3) + "'");
                if(!drsg.Any())
                    drsg = groupdt.Select("WORKGROUP = '" + dr["WORKGROUP1"].ToTrim() + "' AND SHIFT = '" +
                    dr["SHIFT1"].ToTrim() + "' AND ISNULL(WDAY,'') = ''");
                // Only the time of day of DAY2_BT is kept, and it is placed on the row's date.
                if (drsg.Any())
                    dr["DAY2_BT1"] = dr["DATE1"].ToDateTime().Date + drsg[0]["DAY2_BT"].ToDateTime().TimeOfDay;
                
                drsg = groupdt.Select("WORKGROUP = '" + dr["WORKGROUP2"].ToTrim() + "' AND SHIFT = '" +
                                       dr["SHIFT2"].ToTrim() + "' AND ISNULL(WDAY,'') = '" + dr["DATE2"].ToDateTime().DayOfWeek.ToString().Substring(0, 3) + "'");
                if (!drsg.Any())
                    drsg = groupdt.Select("WORKGROUP = '" + dr["WORKGROUP2"].ToTrim() + "' AND SHIFT = '" +
                    dr["SHIFT2"].ToTrim() + "' AND ISNULL(WDAY,'') = ''");
                if (drsg.Any())
                    dr["DAY2_BT2"] = dr["DATE2"].ToDateTime().Date + drsg[0]["DAY2_BT"].ToDateTime().TimeOfDay;

                int jRow1 = 0, jRow2 = 0;
                DateTime Val1 = new DateTime(),
                    Val2 = new DateTime();
                
                // Day one's window runs from DAY2_BT1 up to DAY2_BT2, and day two's from DAY2_BT2
                // up to one day later. Each window counts its punches and remembers the last one
                // seen.
                foreach (DataRow dr1 in jdt.Select("EMP_NO='" + dr["EMP_NO"].ToTrim() + "'"))
                {
                    if (dr1["DATE_TIME"].ToDateTime() >= dr["DAY2_BT1"].ToDateTime() &&
                        dr1["DATE_TIME"].ToDateTime() < dr["DAY2_BT2"].ToDateTime())
                    {
                        jRow1++;
                        Val1 = dr1["DATE_TIME"].ToDateTime();
                    }

                    if (dr1["DATE_TIME"].ToDateTime() >= dr["DAY2_BT2"].ToDateTime() &&
                        dr1["DATE_TIME"].ToDateTime() < dr["DAY2_BT2"].ToDateTime().AddDays(1))
                    {
                        jRow2++;
                        Val2 = dr1["DATE_TIME"].ToDateTime();
                    }
                }

                // An odd count leaves a punch without a partner, so that last punch becomes the
                // day's time; with an even count, zero included, the time stays null.
                if (jRow1 % 2 != 0)
                    dr["TIME1"] = Val1;

                if (jRow2 % 2 != 0)
                    dr["TIME2"] = Val2;

                // Day two takes precedence: day one's values fill the summary columns only when
                // day two has no time.
                if (dr["TIME1"] != DBNull.Value && dr["TIME2"] == DBNull.Value)
                {
                    dr["DATE"] = dr["DATE1"].ToDateTime();
                    dr["WGROUP"] = dr["WORKGROUP1"].ToTrim();
                    dr["SHIFT"] = dr["SHIFT1"].ToTrim();
                    dr["TIME"] = dr["TIME1"].ToDateTime();
                }
                
                if (dr["TIME2"] != DBNull.Value)
                {
                    dr["DATE"] = dr["DATE2"].ToDateTime();
                    dr["WGROUP"] = dr["WORKGROUP2"].ToTrim();
                    dr["SHIFT"] = dr["SHIFT2"].ToTrim();
                    dr["TIME"] = dr["TIME2"].ToDateTime();
                }
            }

            dt.TableName = "DATA";
            // The table is renamed DATA and returned as a copy in a fresh DataSet.
            return new DataSet {Tables = {dt.Copy()}};
        }

        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            var param = (ReportParam) iparam;

            base.AddObjectToFlexcell(param, ref flexObj);
            flexObj.SetValue("DATE", param.Date.ToString("dd/MM/yyyy"));
        }
    }
}
