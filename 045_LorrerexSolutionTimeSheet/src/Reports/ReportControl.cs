/*
 * Holds the flags and settings that tell the report screen which extra inputs to show, such as
 * work group, filter, job, activity, date, period range, pay period and pay cycle; reports switch
 * them on in GetControls.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    public class ReportControl : BaseReportControl
    {
        public bool WorkGroup = false;
        public bool EmpRemark = false;
        public string FilterName = null;
        public bool Filter = false;
        public string PeriodCategory = string.Empty;
        public bool Year;
        public bool JobNo = false;
        public bool ActivityNo = false;
        public bool Date = false;
        public bool PeriodRange = false;
        public bool PayPeriod = false;
        public bool PayCycle = false;
        public bool Status2;
    }
}
