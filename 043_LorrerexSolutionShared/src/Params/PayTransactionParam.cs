/*
 * Describes pay transaction lookups; Query filters by cycle and employee, singly or through In
 * lists, and by a period range whose bounds are strings.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class PayTransactionParam : BaseParam
    {
        public enum Fields { Default, Basic, All }
        /// <summary>
        /// EmpCode aliases EmpNo, value 1.
        /// </summary>
        public enum OrderBys { Default, EmpNo, EmpCode = EmpNo }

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
            public string LesserEqualPeriod;
            public string Period;
        }
    }
}
