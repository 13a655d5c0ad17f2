using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    /// <summary>
    /// The shared LeaveParam with the time-sheet filters; Query also stands as the shared Query, so the
    /// shared adapter reads the same filters.
    /// </summary>
    public class LeaveParam : Shared.Params.LeaveParam
    {
        public new Querys Query = new Querys();

        public LeaveParam()
        {
            base.Query = Query;
        }

        public new class Querys : Shared.Params.Querys.LeaveQuerys
        {
            public string Approved;
            public DateTime? Date;
            public string FromEmpNo;
            public DateTime? GreaterEqualDate;
            public List<string> InApproved;
            public DateTime? LesserEqualDate;
            public string ToEmpNo;
        }
    }
}
