/*
 * Describes export mapping lookups with only Default choices; Query filters by Code, Name or a
 * nullable Id, each starting null.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class ExportMappingParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Code;
            public int? Id;
            public string Name;
        }
    }
}
