/*
 * Carries the choices and filters for sum sheet queries. A SumSheet column set, orders by employee
 * and date, and filters by a date or date bounds, an employee or a list of employees, pay cycle
 * and pay period lists, Id and Period.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class SumSheetParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, SumSheet }
        public enum GroupBys { Default }
        public enum OrderBys { Default, EmpNo_Date, Date_EmpNo, Date }

        public class Querys
        {
            public DateTime? Date;
            public string EmpNo;
            public DateTime? GreaterEqualDate;
            public int? Id;
            public List<string> InEmpNo;
            /// <summary>
            /// Pay cycles and pay periods are given only as lists.
            /// </summary>
            public List<string> InPayCycle;
            public List<string> InPayPeriod;
            public DateTime? LesserEqualDate;
            public string Period;
        }
    }
}
