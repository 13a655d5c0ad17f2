/*
 * Leave lookups with four field sets and four orderings, each a distinct value, and a Query built
 * from Querys.LeaveQuerys.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class LeaveParam : BaseParam
    {
        public enum Fields { Default, Basic, Id, Leave }
        public enum OrderBys { Default, EmpNo_Date_AmPm_LeaveCode, Id, EmpNoStartDateAsc }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys.LeaveQuerys Query = new Querys.LeaveQuerys();
    }
}
