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
    /// Duty roster limited to a date range of at most six months.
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
            // The end date may be at most six calendar months after the start date, counting the
            // year, as in DutyRoster.
            if (param.EndDate > param.StartDate.AddMonths(6))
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
