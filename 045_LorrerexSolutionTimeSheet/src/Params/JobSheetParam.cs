/*
 * Carries the choices and filters for job sheet queries. The Custom field and grouping let the
 * caller pick the columns, and the many OrderBys combine employee, date, period, time and id.
 * Filters cover an employee or job, their lists, a date or date bounds, a link id and a status.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class JobSheetParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, Custom, Primary }
        public enum GroupBys { Default, Custom }
        public enum OrderBys { Default, EmpNo_Date_Period_Id, Date_Period_EmpNo_Id, EmpNo_Date_Period_Time_Id, SeqNum, EmpNo_Date, Id, EmpNo, EmpNo_Year_Month }

        public class Querys
        {
            public int? Id;
            public string EmpNo;
            public string FromEmpNo;
            public string JobNo;
            /// <summary>
            /// Date picks one day, while the GreaterEqualDate and LesserEqualDate pair bounds
            /// several days.
            /// </summary>
            public DateTime? Date;
            public DateTime? GreaterEqualDate;
            public List<string> InEmpNo;
            public List<string> InJobNo;
            public DateTime? LesserEqualDate;
            /// <summary>
            /// A nullable link id, left null when the rows are not filtered by a parent row.
            /// </summary>
            public int? LinkId;
            public string Status;
            public string ToEmpNo;
        }
    }
}
