/*
 * Carries the choices and filters for journal queries. The LastId field, the orders by employee,
 * date and time, and the filters by employee, card, date-time bounds and a lower id bound are all
 * available.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class JournalParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, LastId }
        public enum GroupBys { Default }
        public enum OrderBys { Default, EmpNo_DateTime, EmpNo, TransDateTimeDesc, Date }

        public class Querys
        {
            public string EmpNo;
            public string CardNo;
            public List<string> InCardNo;
            public DateTime? GreaterEqualDateTime;
            /// <summary>
            /// A nullable lower id bound, left null to read from the start.
            /// </summary>
            public int? GreaterId;
            public List<string> InEmpNo;
            public DateTime? LesserEqualDateTime;
        }
    }
}
