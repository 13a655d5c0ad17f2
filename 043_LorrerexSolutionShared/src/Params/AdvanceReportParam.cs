using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class AdvanceReportParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys.AdvanceReportQuerys Query = new Querys.AdvanceReportQuerys();

        // Read by TimeSheet's report adapter (045 AdvanceReportAdapter.GetReportQuery fills #YEAR, #JOB_NO, #ACTIVITY_NO and
        // #AMT1 from them); the amount is the query's.
        public string Year;
        public List<string> InJobNo;
        public List<string> InActivityNo;
        public double? Amount1 { get { return Query.Amount1; } }
    }
}
