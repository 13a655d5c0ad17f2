/*
 * Query filters by Id, ComId, a Year string, a single PayGroup and an InPayGroup list that starts
 * null. OrderBy adds Code beside Default.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class PayGroupParam : BaseParam
    {
        public enum Fields { Default, Basic }
        public enum OrderBys { Default, Code }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string ComId;
            public string Year;
            public string PayGroup;
            public List<string> InPayGroup;
        }
    }
}
