/*
 * Leave detail lookups, orderable by EmpNoDate, with Query built from Querys.LeaveDetailsQuerys so
 * it is never null unless reassigned.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class LeaveDetailsParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default, EmpNoDate }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys.LeaveDetailsQuerys Query = new Querys.LeaveDetailsQuerys();
    }
}
