/*
 * Describes employment lookups with eight field sets and four orderings, each a distinct value;
 * Query filters by one EmpNo, an InEmpNo list or ServiceGrade.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class EmploymentParam : BaseParam
    {
        public enum Fields { Default, All, Basic, Custom, State, Supervisor, Data, List }
        public enum OrderBys { Default, Custom, EmpNo, EmpNo_eFFECTIVEdATE }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string EmpNo;
            public List<string> InEmpNo;
            public string ServiceGrade;
        }
    }
}
