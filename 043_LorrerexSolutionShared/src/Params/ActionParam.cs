/*
 * Bundles a table name, a nested set of filter values and three enum selectors for fields,
 * grouping and ordering into one object that extends BaseParam. Callers fill in the fields and
 * pass the object on.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class ActionParam : BaseParam
    {
        public string Table;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string Module = string.Empty;
            public string UserId = string.Empty;
            public string Location = string.Empty;
            public string Action = string.Empty;
            public string Key1 = string.Empty;
            public string Key2 = string.Empty;
            public string Key3 = string.Empty;
            /// <summary>
            /// Unlike the string filters, which start as empty strings, this list and the two date
            /// bounds start as null.
            /// </summary>
            public List<string> InAction;
            public DateTime? GreaterEqualDate;
            public DateTime? LesserEqualDate;
        }

        public enum Fields
        {
            Default,
            Action,
            Location,
            DistinctLocation,
            DistinctAction,
        }
        public Fields Field;

        public enum GroupBys
        {
            Default,
            Action,
            Location,
        }
        public GroupBys GroupBy;

        public enum OrderBys
        {
            Default,
            Action,
            Location,
            DateTime,
            Latest,
            /// <summary>
            /// DATETIME is a second name for DateTime, so either name selects the same ordering
            /// value.
            /// </summary>
            DATETIME = DateTime,
        }
        public OrderBys OrderBy;
    };
};
