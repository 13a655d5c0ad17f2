/*
 * Query narrows by a nullable Id, ComId and UserId, the same columns AdhocEntity maps. Field and
 * OrderBy offer only Default, and GroupBy starts at zero.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class AdhocParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string ComId;
            public string UserId;
        }
    }
}
