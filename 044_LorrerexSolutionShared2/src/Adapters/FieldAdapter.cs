/*
 * Builds the SQL text pieces for reads from the CFG_FIELD table out of a FieldParam: a select
 * list, filter clauses paired with named parameter values, and an ORDER BY list. Every method
 * first casts the IParam to FieldParam, so handing it another param type throws
 * InvalidCastException.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public class FieldAdapter : Adapters.BaseAdapter
    {
        public override string TableName { get; set; } = "CFG_FIELD";

        public FieldAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        /// <summary>
        /// Starts from "*" and narrows only on a matching case. Basic selects just ID, and
        /// DistinctCategory returns each CATEGORY value once; any other Field value leaves every
        /// column selected.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (FieldParam)iparam;

            var result = "*";
            switch (param.Field)
            {
                case FieldParam.Fields.Basic:
                    result = "ID \n";
                    break;
                case FieldParam.Fields.DistinctCategory:
                    result = "DISTINCT CATEGORY \n";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each filter that is set adds one clause to queries and one value to conditions, under
        /// the name that follows {0} in that clause, so the two collections stay paired. A null ID
        /// or a null or empty string adds nothing. Dictionary.Add throws if conditions already
        /// holds the key.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (FieldParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }
            if (!string.IsNullOrEmpty(param.Query.FieldName))
            {
                conditions.Add("FIELD_NAME", param.Query.FieldName);
                queries.Add("FIELD_NAME={0}FIELD_NAME \n");
            }
        }

        /// <summary>
        /// The switch has no cases, so this always returns an empty string whatever GroupBy holds.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            var param = (FieldParam)iparam;
            var result = string.Empty;
            switch (param.GroupBy)
            {
            }

            return result;
        }

        /// <summary>
        /// CategorySortNo orders by CATEGORY first and then by SORT_NO within each category. Any
        /// other value yields an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (FieldParam)iparam;
            var result = string.Empty;
            switch (param.OrderBy)
            {
                case FieldParam.OrderBys.Category:
                    result = "CATEGORY\n";
                    break;
                case FieldParam.OrderBys.SortNo:
                    result = "SORT_NO\n";
                    break;
                case FieldParam.OrderBys.CategorySortNo:
                    result = "CATEGORY, SORT_NO\n";
                    break;
            }

            return result;
        }
        
    }
}
