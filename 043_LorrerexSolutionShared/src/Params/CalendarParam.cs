/*
 * Describes calendar lookups. Query can filter on one date, a list of dates or a date range, and
 * on one employee, a list, or a FromEmpNo to ToEmpNo span.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class CalendarParam : BaseParam
    {
        public enum Fields { Default, Basic, WithCodeDesc, Id_EmpNo_Date_Workcode_Workgroup_GroupCode_Shift_Status_Location }
        /// <summary>
        /// EmpNloDate aliases EmpNo_Date, value 2, so the two cannot be told apart once set.
        /// </summary>
        public enum OrderBys { Default, Date_EmpNo, EmpNo_Date, EmpNoDateAsc, Date, EmpNo, EmpNloDate = EmpNo_Date }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public DateTime? Date;
            public List<DateTime> InDate;
            public DateTime? GreaterEqualDate;
            public DateTime? LesserEqualDate;
            public string EmpNo;
            public string FromEmpNo;
            public string ToEmpNo;
            public List<string> InEmpNo;
        }
    }
}
