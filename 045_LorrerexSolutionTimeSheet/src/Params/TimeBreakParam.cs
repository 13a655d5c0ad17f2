/*
 * Carries no logic: Field, GroupBy and OrderBy each start at Default, their first member, and
 * Query is created at once with every filter null, so a new instance holds no criteria.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class TimeBreakParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, TimeSheetBreak }
        public enum GroupBys { Default }
        public enum OrderBys { Default, Date_EmpNo, EmpNo_Date }

        public class Querys
        {
            public int? Id;
            public string EmpNo;
            public DateTime? GreaterEqualDate;
            public List<string> InEmpNo;
            public DateTime? LesserEqualDate;
            public int? LinkId;
        }
    }
}
