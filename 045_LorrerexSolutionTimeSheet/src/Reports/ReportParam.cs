/*
 * Carries the time sheet report parameters on top of the shared ones. Its properties are either
 * filled with empty defaults or copied from another object.
 */
using System;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    public class ReportParam : BaseReportParam
    {
        public ReportParam()
        {
            // Strings start empty rather than null, so code that reads them can compare or
            // concatenate without a null check.
            this.WorkGroup = string.Empty;
            this.StartPeriod = string.Empty;
            this.EndPeriod = string.Empty;
            this.EmpRemark = string.Empty;
            this.Filter = string.Empty;
            this.JobNo = string.Empty;
            this.ActivityNo = string.Empty;
            this.Date = DateTime.MinValue;
            this.PayPeriod = string.Empty;
            this.PayCycle = string.Empty;
        }

        public ReportParam(object obj)
        {
            // This overload skips the defaults above, so any property that CopyValue does not set
            // keeps its type default, such as null for strings.
            this.CopyValue(obj);
        }

        public double? Amount1 { get; set; }
        public string WorkGroup { get; set; }
        public string StartPeriod { get; set; }
        public string EmpRemark { get; set; }
        public string Filter { get; set; }
        public string JobNo { get; set; }
        public string ActivityNo { get; set; }
        public DateTime Date { get; set; }
        public ReportCustomItem CustomItem { get; set; }
        public string PayPeriod { get; set; }
        public string PayCycle { get; set; }
    }
}
