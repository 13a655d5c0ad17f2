/*
 * Describes pay transaction lookups with a PayCode field set and a CalType_EmpNo_PayCode ordering;
 * Query adds PayCode and InPayCode filters to cycle, employee and period, with the period bounds
 * held as strings.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class PayTransactionSqlParam : BaseParam
    {
        public enum Fields { Default, Basic, PayCode }
        public enum OrderBys { Default, EmpNo, CalType_EmpNo_PayCode }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Cycle;
            public string EmpNo;
            public string GreaterEqualPeriod;
            public int? Id;
            public List<string> InCycle;
            public List<string> InEmpNo;
            public List<string> InPayCode;
            public string LesserEqualPeriod;
            public string PayCode;
            public string Period;
        }
    }
}
