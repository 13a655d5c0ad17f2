/*
 * Query filters by Id, ComId, Code, Period and LinkId, plus an InLinkId list of nullable ints that
 * starts null until a caller creates it. OrderBy may be Period.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class PayGroupDetailParam : BaseParam
    {
        public enum Fields { Default, Basic }
        public enum OrderBys { Default, Period }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string ComId;
            public string Code;
            public string Period;
            public int? LinkId;
            public List<int?> InLinkId;
        }
    }
}
