/*
 * Describes layout lookups that filter by table, field, group, module, role, language, visibility,
 * type or an InType list, all null until set.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class LayoutParam : BaseParam
    {
        public enum Fields { Default, Basic }
        /// <summary>
        /// Asc and SequenceNum both alias SortNo (value 1), so a switch can carry only one of these
        /// three names as a case.
        /// </summary>
        public enum OrderBys { Default, SortNo, TableNameSortNo, Index, SEQ_NO_ASC, TypeRoleSort, Asc = SortNo, SequenceNum = SortNo }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Category;
            public string EmpValue;
            public string FieldName;
            public string GroupName;
            public int? Id;
            public List<string> InType;
            public string Language;
            public string Module;
            public string Role;
            public string TableName;
            public string Type;
            public string Visible;
        }
    }
}
