/*
 * Carries the choices and filters for employee period queries. Employee, year and period can each
 * be given as a single value, a list, or a lower and upper bound. The filters start null, and
 * Default is the starting value of every choice.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class EmpPeriodParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default }
        public enum GroupBys { Default }
        public enum OrderBys { Default, EmpNo_Year_Period_StartDate, PeriodDesc }

        public class Querys
        {
            /// <summary>
            /// This is the only date filter, while the year and period filters are all strings.
            /// </summary>
            public DateTime? BetweenStartEndDate;
            public string Category;
            public string EmpNo;
            public string FromEmpNo;
            /// <summary>
            /// These year bounds are strings, like the single Year value and the InYear list.
            /// </summary>
            public string GreaterEqualYear;
            public List<string> InEmpNo;
            public List<string> InPeriod;
            public List<string> InYear;
            public string LesserEqualYear;
            public string Period;
            public string ToEmpNo;
            public string Year;
            /// <summary>
            /// The period bounds follow the same string form as Period.
            /// </summary>
            public string GreaterEqualPeriod;
            public string LesserEqualPeriod;
        }
    }
}
