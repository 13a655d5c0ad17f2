/*
 * Carries the choices and filters for the second overtime request query. There are columns for the
 * sheet or for a count, orders by employee and date, and filters by date, employee, id, shift,
 * status and work group.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class OtReq2Param : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, OtReqSheet, OtReqCount }
        public enum GroupBys { Default }
        public enum OrderBys { Default, EmpNo_Date, Date_EmpNo, Date }

        public class Querys
        {
            public DateTime? Date;
            public string EmpNo;
            public DateTime? GreaterEqualDate;
            public int? Id;
            /// <summary>
            /// Dates, employees and ids can each be given as a list as well as a single value.
            /// </summary>
            public List<DateTime> InDate;
            public List<string> InEmpNo;
            public List<int> InId;
            /// <summary>
            /// The two inbox flags are plain bools, so they start false and cannot be left unset
            /// the way the nullable filters can.
            /// </summary>
            public bool IsHrInbox;
            public bool IsSupInbox;
            public DateTime? LesserEqualDate;
            public string Shift;
            public string Status;
            public string WorkGroup;
        }
    }
}
