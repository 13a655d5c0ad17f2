/*
 * Extends BaseParam with a nested Query of filter values and enum selectors for fields, grouping
 * and ordering. Query is created with the object, so its members can be set directly.
 */
using System.Collections.Generic;
using Lorrerex.Data;

namespace Lorrerex.Solution.Shared.Params
{
    public class DashboardParam : BaseParam
    {
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string Active = string.Empty;
            public List<string> InModule;
            public string Module = string.Empty;
            public string Main = string.Empty;
            public string Value = string.Empty;
            public string Role = string.Empty;
            /// <summary>
            /// InModule and Types start as null, while the string filters start as empty strings.
            /// </summary>
            public List<string> Types;
            public bool NameNotNull=false;
        }

        public enum Fields
        {
            Default,
            Basic,

        }
        public Fields Field;

        public enum GroupBys
        {
            Default,
        }
        public GroupBys GroupBy;
        public enum OrderBys
        {
            Default,
            SortNo,
            Module_SortNo,
            Module_Role_SortNo,
            /// <summary>
            /// MODULE is a second name for Module_SortNo, and both share one underlying value.
            /// </summary>
            MODULE = Module_SortNo,
        }
        public OrderBys OrderBy;
    };
};
