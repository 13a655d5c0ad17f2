/*
 * Lists the timesheet rows that fall inside runs of consecutive working days at least as long as
 * the number typed in the filter. LoadData loads the timesheet for the chosen employees, dates and
 * status. For each employee it walks the rows in date order, tracking a current run and closing it
 * on a zero-hour day, a date gap or the last row. Every row that falls within a closed run that is
 * long enough is copied into a table with the same schema, which is returned as DATA.
 */
using System;
using System.Collections.Generic;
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
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Shared.Reports.Report("Continuous")]
    public class Continuous : ReportItem
    {
        /// <summary>
        /// The filter box is labelled as a minimum count of continuous working days; LoadData
        /// parses it as a number.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var ctrl = (ReportControl) base.GetControls<T>();
            ctrl.DateRange = true;
            ctrl.Status = true;
            ctrl.FilterName = "Continuous Working Days >=";
            ctrl.Filter = true;
            return ctrl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam) iparam;
            var queryitem = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            var handler = new TimeSheetManager(CredentialToken);
            var timeSheetParam = handler.GetParam(queryitem);

            var table = handler.Get(timeSheetParam);

            // Clone copies only the schema, so exception starts empty and receives just the rows
            // that pass.
            var exception = table.Clone();

            // A filter that doesn't parse as a number leaves mindays null, and the report then
            // returns the empty table.
            double? mindays = null;
            try
            {
                mindays = double.Parse(param.Filter);
            }
            catch 
            {
                mindays = null;
            }

            if (mindays.HasValue)
            {
                var view = new DataView(table);

                // A DataView copy with distinct set to true yields one row per employee number.
                foreach (DataRow row in view.ToTable(true, "EMP_NO").Rows)
                {
                    var empNo = row["EMP_NO"].ToString().Trim();

                    // Each employee's rows are sorted by date ascending, which the run tracking
                    // below relies on.
                    var dt = table.Select("EMP_NO = '" + empNo + "'", " DATE ASC").CopyToDataTable();

                    var allowList = new List<Tuple<DateTime, DateTime>>();
                    DateTime? allowStart = null;
                    DateTime? allowEnd = null;
                    var cnt = 0;

                    foreach (DataRow row1 in dt.Rows)
                    {
                        // A WK_HRS value that is empty or not numeric counts as zero hours, so
                        // that row ends the run.
                        var hrs = 0d;
                        try
                        {
                            hrs = double.Parse(row1["WK_HRS"].ToString().Trim());
                        }
                        catch
                        {
                        }
                        var date = DateTime.Parse(row1["DATE"].ToString().Trim());
                        if (allowStart == null)
                            allowStart = date;
                        cnt++;
                        // days is the span since the run began, and it reaches cnt once a
                        // date is skipped; from Jan 1 counted as 1, Jan 2 as 2 and Jan 5 as 3,
                        // days is 4 and the run breaks.
                        var days = (date - allowStart.Value).TotalDays;
                        // With mindays 3, working days Jan 1 to Jan 3 and a zero-hour Jan 4, cnt
                        // reaches 4 on Jan 4; cnt - 1 is 3, so the run Jan 1 to Jan 3 is kept.
                        if (hrs <= 0)
                        {
                            // cnt already includes this zero-hour day, so it is taken off before
                            // the run is compared with mindays.
                            if (cnt - 1 >= mindays && allowEnd.HasValue)
                            {
                                allowList.Add(new Tuple<DateTime, DateTime>(allowStart.Value, allowEnd.Value));
                            }
                            allowStart = null;
                            allowEnd = null;
                            cnt = 0;
                        }
                        else
                        {
                            // A gap ends the old run, and this date starts a new one.
                            if (cnt <= days)
                            {
                                // cnt here also counts the date that broke the run, so cnt - 1 is
                                // the length of the finished run.
                                if (cnt - 1 >= mindays)
                                {
                                    allowList.Add(new Tuple<DateTime, DateTime>(allowStart.Value, allowEnd.Value));
                                }
                                allowStart = date;
                                allowEnd = null;
                                cnt = 1;
                            }
                            allowEnd = date;
                        }
                    }

                    // No subtraction is needed here, since the last row was itself a working day
                    // in the run. After a zero-hour last row, cnt is 0 and allowEnd is null, so
                    // nothing is added.
                    if (cnt >= mindays && allowEnd.HasValue)
                    {
                        allowList.Add(new Tuple<DateTime, DateTime>(allowStart.Value, allowEnd.Value));
                    }

                    // A run still open at the last row is added to allowList above.
                    foreach (DataRow row1 in dt.Rows)
                    {
                        // A row is copied once for each kept run whose start and end dates enclose
                        // its date.
                        var date = DateTime.Parse(row1["DATE"].ToString().Trim());
                        foreach (var tuple in allowList)
                        {
                            var allowStart1 = new DateTime?(tuple.Item1);
                            var allowEnd1 = new DateTime?(tuple.Item2);
                            if (allowStart1.HasValue && allowEnd1.HasValue && allowStart1.Value <= date && date <= allowEnd1.Value)
                            {
                                var allowRow = exception.NewRow();
                                // Values are copied column by column by name, from the employee's
                                // row into a new row of the cloned schema.
                                for (int p = 0; p < exception.Columns.Count; p++)
                                {
                                    allowRow[exception.Columns[p].ColumnName] = row1[exception.Columns[p].ColumnName];
                                }
                                exception.Rows.Add(allowRow);
                            }
                        }
                    }

                    // The per-employee copy is cleared and disposed before the next employee is
                    // processed.
                    dt.Clear();
                    dt.Dispose();
                }
            }

            exception.TableName = "DATA";
            return new DataSet { Tables = { exception.Copy() } };
        }
    }
}
