/*
 * Holds eleven public boolean switches that all start false, plus a string and a list of
 * MapFieldItem entries, in a class that implements IControl.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Reports
{
    public class BaseReportControl : IControl
    {
        public bool Company = false;
        public bool Employee = false;
        public bool DateRange = false;
        public bool YearMonth = false;
        public bool Period = false;
        public bool PeriodCategory = false;
        public bool Cycle = false;
        public bool Week = false;
        public bool ReportType = false;
        public bool Format = false;
        public bool Status = false;
        public string ForcePostBackGroupingClose;
        /// <summary>
        /// This list and the string above have no initializer, so both stay null until assigned.
        /// </summary>
        public List<MapFieldItem> MapFieldGrouping;
    }
}
