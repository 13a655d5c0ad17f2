/*
 * Describes announcement lookups: Field may ask for Top10 and OrderBy for OpenDateDesc instead of
 * Default, and all Query filters start null, including the nullable NoLink flag.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class AnnounceParam : BaseParam
    {
        public enum Fields { Default, Top10 }
        public enum OrderBys { Default, OpenDateDesc }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Code;
            public string CreatedBy;
            public int? Id;
            public bool? NoLink;
            public DateTime? ValidDate;
        }
    }
}
