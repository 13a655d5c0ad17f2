/*
 * Describes employee allowance lookups; Field can add the allowance description. Query filters by
 * one employee or an InEmpNo list, by Id, and by EarlyThanStartDate and LaterThanEndDate, all null
 * at first.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class EmpAllowanceParam : BaseParam
    {
        public enum Fields { Default, WithAllowanceDesc }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public DateTime? EarlyThanStartDate;
            public string EmpNo;
            public int? Id;
            public List<string> InEmpNo;
            public DateTime? LaterThanEndDate;
        }
    }
}
