/*
 * Describes footer lookups, orderable by Sequence; Query filters by Module and by the IsDefault
 * bool, which is false on a new instance rather than unset.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class FooterParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default, Sequence }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public bool IsDefault;
            public string Module;
        }
    }
}
