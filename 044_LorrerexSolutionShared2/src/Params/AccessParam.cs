/*
 * Query filters by UserId and PageId, and OrderBy can be Default or Id. GroupBy, like Field and
 * OrderBy, is an enum field that starts at its zero value.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class AccessParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default, Id }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string UserId;
            public string PageId;
        }
    }
}
