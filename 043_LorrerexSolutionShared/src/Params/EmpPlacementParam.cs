/*
 * Describes placement lookups, orderable by start date ascending; Query filters by EmpNo, Id and a
 * StartDate and EndDate pair, each null until set.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class EmpPlacementParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default, StartDateAsc }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string EmpNo;
            public DateTime? EndDate;
            public int? Id;
            public DateTime? StartDate;
        }
    }
}
