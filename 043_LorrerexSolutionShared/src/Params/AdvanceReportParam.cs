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
    }
}
