/*
 * Query filters by ComId and Code. Field adds DistinctCode and OrderBy adds Code, and
 * QueriesHandler passes instances to QueriesAdapter unchanged.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class QueriesParam : BaseParam
    {
        public enum Fields { Default, DistinctCode }
        public enum OrderBys { Default, Code }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string ComId;
            public string Code;
        }
    }
}
