/*
 * Holds data only: the choice fields start at Default, and Query starts with its filters null,
 * except IsNullQuery, a plain bool that starts false.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class TransferParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, DistinctQuery }
        public enum GroupBys { Default }
        public enum OrderBys { Default, No, Component }

        public class Querys
        {
            public int? Id;
            public List<string> InComponent;
            public bool IsNullQuery;
            public string Query;
            public string Selected;
        }
    }
}
