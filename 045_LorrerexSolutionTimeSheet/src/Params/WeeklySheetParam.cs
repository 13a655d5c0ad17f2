/*
 * Holds data only: Field, GroupBy and OrderBy start at Default, and Query starts with every filter
 * null. Its bounds come in two kinds, dates as DateTime? and periods as strings, beside lists of
 * employee numbers, pay cycles and pay periods.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class WeeklySheetParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, Custom }
        public enum GroupBys { Default, Custom }
        public enum OrderBys { Default, EmpNo_Period, Period_EmpNo, EmpNo, Custom }

        public class Querys
        {
            public string EmpNo;
            public DateTime? GreaterEqualDate;
            public string GreaterEqualPeriod;
            public int? Id;
            public List<string> InEmpNo;
            public List<string> InPayCycle;
            public List<string> InPayPeriod;
            public DateTime? LesserEqualDate;
            public string LesserEqualPeriod;
            public string Period;
            public string Status;
        }
    }
}
