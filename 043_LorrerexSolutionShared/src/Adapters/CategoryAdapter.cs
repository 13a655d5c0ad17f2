/*
 * CategoryAdapter supplies the CATEGORIES table name, the selected columns, filter fragments and
 * sort order for category lookups. GetQuery adds each filter as a pair: a text fragment with a
 * {0}-prefixed placeholder in the queries list, and a value in the conditions dictionary under
 * that same name. GetOrderBy turns the requested sort option into column text.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class CategoryAdapter : BaseAdapter
    {
        public CategoryAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName => "CATEGORIES";

        public override string GetField(IParam iparam)
        {
            // Passing any parameter type other than CategoryParam throws InvalidCastException
            // here.
            var param = (CategoryParam)iparam;
            var field = " * ";

            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (CategoryParam)iparam;

            // A null Id or an empty Module adds no filter, so a query with neither set returns
            // every category.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("[MODULE] = {0}MODULE  \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (CategoryParam)iparam;

            string orderBy = string.Empty;

            // Any OrderBy value other than Sequence falls through and leaves the empty string.
            switch (param.OrderBy)
            {
                case CategoryParam.OrderBys.Sequence:
                    orderBy = "[SEQUENCE]";
                    break;
            }

            return orderBy;
        }
    }
}
