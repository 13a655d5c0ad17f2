/*
 * OrderBy and GroupBy drive EmpsAdapter. Custom returns Column.CustomOrderBy or
 * Column.CustomGroupBy verbatim, and OrderBy Default sorts by EMP_ID. Query filters by EmpId,
 * EmpNo, Period and TerminationDate.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class EmpsParam : BaseParam
    {
        public enum Fields { Default, All, Basic, Custom }
        public enum OrderBys { Default, EmpId, EmpName, EmpAlias, Custom }
        public enum GroupBys { Default, Custom }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string EmpId;
            public string EmpNo;
            public string Period;
            public DateTime? TerminationDate;
        }
    }
}
