/*
 * Adds three rate columns to the timesheet built by the Timesheet base class. The rates come from
 * pay transactions with codes "OT1.0C", "OT1.5C" and "OT2.0C" for the chosen period and cycle,
 * matched by employee. Column names drop the dot, so "OT1.5C" becomes "OT15C". AddObjectToFlexcell
 * also passes the period and cycle to the template as PERIOD and CYCLE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Params;
using System.Data;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared.Items;
using FlexCel.Report;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [ReportAttribute("TimesheetWithRate")]
    public class TimesheetWithRate : Timesheet
    {
        #region events

        /// <summary>
        /// Turns on the date range, status, period and cycle pickers. The dates feed the timesheet
        /// query and the period and cycle feed the pay lookup.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var ctr = (ReportControl)base.GetControls<T>();
            ctr.DateRange = true;
            ctr.Status = true;
            ctr.Period = true;
            ctr.Cycle = true;
            return ctr;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;
            var data = new DataSet();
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
                PayCycle = param.PayCycle
            };

            // GetRate adds and fills the rate columns in place, before the table is copied into
            // the DataSet.
            var timeSheet = this.GetTimeSheet(param, queryItem);
            this.GetRate(timeSheet, param);
            data.Tables.Add(timeSheet.Copy());
            return data;
        }

        private void GetRate(DataTable timeSheet, IParam iparam)
        {
            // These exact strings are both the PAYCODE values searched and, without dots, the new
            // column names.
            var columns = new List<string> { "OT1.0C", "OT1.5C", "OT2.0C" };
            var param = (ReportParam)iparam;
            var payParam = new PayTransactionSqlParam()
            {
                Query =
                {
                    InEmpNo=string.IsNullOrEmpty(param.EmpNo)?null:param.EmpNo.Split(',').ToList(),
                    Period= param.Period,
                    Cycle= param.Cycle,
                    InPayCode= columns
                },
                OrderBy= PayTransactionSqlParam.OrderBys.CalType_EmpNo_PayCode,
                Field= PayTransactionSqlParam.Fields.PayCode
            };

            var pays = new PayTransactionManager(this.CredentialToken).Get(payParam);

            this.Merge(timeSheet, pays, columns);

        }

        /// <summary>
        /// Adds one double column per pay code and copies RATE from the pay row whose EMPCODE and
        /// PAYCODE match the timesheet's EMP_NO and the code.
        /// </summary>
        private void Merge(DataTable timesheets, DataTable pay, List<string> columns)
        {

            foreach (var column in columns.Select(c=>c.Replace(".","")).ToList())
            {
                // Timesheet rows with no matching pay row keep DBNull in these columns.
                timesheets.Columns.Add(column, typeof(double));
            }

            // Rows.Find needs this key. Setting it fails if two pay rows share the same EMPCODE
            // and PAYCODE.
            pay.PrimaryKey = new DataColumn[] { pay.Columns["EMPCODE"], pay.Columns["PAYCODE"] };

            foreach (DataRow timesheet in timesheets.Rows)
            {
                foreach (var col in columns)
                {

                    // The key values follow the key's column order; the lookup uses the dotted
                    // code, while the column written uses the dot-free name.
                    var row = pay.Rows.Find(new[] { timesheet["EMP_NO"].ToTrim() ?? "", col.ToTrim() ?? "" });
                    if (row != null)
                    {
                        timesheet[col.Replace(".", "")] = row["RATE"].ToDouble();
                    }
                }
            }
        }

        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            var param = (ReportParam)iparam;
            base.AddObjectToFlexcell(param, ref flexObj);
            flexObj.SetValue("PERIOD", param.Period);
            flexObj.SetValue("CYCLE", param.Cycle);
        }
    }
        #endregion
}
