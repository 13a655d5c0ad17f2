using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    /// <summary>
    /// Duty roster limited to a date range of under six months.
    /// </summary>
    [Shared.Reports.Report("DutyRoster2")]
    public class DutyRoster2 : DutyRoster
    {
        public override IControl GetControls<T>()
        {
            var ctrl = (ReportControl) base.GetControls<T>();
            ctrl.DateRange = true;
            return ctrl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam) iparam;
            // Only the month numbers are compared, so years are ignored; Jan to Jul is 6 and is
            // refused, while Jan to Jan of the next year is 0 and is let through.
            var months = param.EndDate.Month >= param.StartDate.Month
                ? param.EndDate.Month - param.StartDate.Month
                : param.EndDate.Month + 12 - param.StartDate.Month;
            if (months >= 6)
                throw (new Exception("Date range can't be more than 6 months."));

            var query = new QueryItem
            {
                Emp = new EmpItem(),
                FlowType = "timesheet",
                Employees = param.EmpNo,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };


            var dt = GetEmployee();
            // GetDate and FillEmployee both fill the table from GetEmployee, so this order is
            // kept.
            var headerdt = GetDate(dt, param);
            FillEmployee(dt, param, query);

            return new DataSet { Tables = { dt.Copy(), headerdt.Copy() } };
        }
    }
}
