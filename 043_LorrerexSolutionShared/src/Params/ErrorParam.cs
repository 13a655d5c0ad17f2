/*
 * Describes error log lookups; Query filters by date range, Id, Location, Module and UserId.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class ErrorParam : BaseParam
    {
        public enum Fields { Default }
        /// <summary>
        /// dATEtIME is its own member with value 3, not an alias of DateTime, which is 1.
        /// </summary>
        public enum OrderBys { Default, DateTime, Location, dATEtIME }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public DateTime? GreaterEqualDate;
            public int? Id;
            public DateTime? LesserEqualDate;
            public string Location;
            public string Module;
            public string UserId;
        }
    }
}
