/*
 * PayGroupWeekHandler fills ComId and Code and sets OrderBy to SortNo. Query also offers Id and
 * SortNo, and Field can ask for Basic or DistinctCode.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class PayGroupWeekParam : BaseParam
    {
        public enum Fields { Default, Basic, DistinctCode }
        public enum OrderBys { Default, Id, Code, SortNo }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string ComId;
            public string Code;
            public int? SortNo;
        }
    }
}
