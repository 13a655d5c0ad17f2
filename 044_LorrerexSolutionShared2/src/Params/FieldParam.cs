/*
 * Query filters by a nullable Id, Category and FieldName. Field adds Basic and DistinctCategory,
 * and OrderBy offers Category, CategorySortNo or SortNo besides Default.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class FieldParam : BaseParam
    {
        public enum Fields { Default, Basic, DistinctCategory }
        public enum OrderBys { Default, Category, CategorySortNo, SortNo }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string Category;
            public string FieldName;
        }
    }
}
