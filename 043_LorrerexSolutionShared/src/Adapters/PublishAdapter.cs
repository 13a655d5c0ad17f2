/*
 * Supplies the SQL fragments for reading the CFG_PUBLISH table from a PublishParam, as overrides
 * of BaseAdapter members: the column list, WHERE clauses paired with named values, and an ORDER BY
 * expression. Each override casts its IParam to PublishParam, so any other param type throws
 * InvalidCastException.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using System.Data.SqlClient;
using Lorrerex.Shared.Items;
using Lorrerex.Data.Helpers;
using System.Data;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PublishAdapter : BaseAdapter
    {
        private string _tableName = "CFG_PUBLISH";
        public PublishAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public override string GetField(IParam iparam)
        {
            PublishParam param = (PublishParam)iparam;
            // Any Field value other than Basic falls back to selecting every column.
            string field = "*";
            switch (param.Field)
            {
                case PublishParam.Fields.Basic:
                    field = "ID, DATE \n";
                    break;
            }

            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PublishParam param = (PublishParam)iparam;
            //QueryList
            if (param.Query.Id.HasValue)
            {
                // Dictionary.Add throws on a duplicate key, so the same conditions dictionary must
                // not be passed through this method twice with an Id set. The text after {0} in
                // the clause matches this key.
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Year))
            {
                conditions.Add("YEAR", param.Query.Year);
                // Filters on the year part of DATE, compared with the Year string as given.
                queries.Add("year(DATE)={0}YEAR \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            PublishParam param = (PublishParam)iparam;
            // An OrderBy value with no case here yields an empty string rather than a default
            // sort.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case PublishParam.OrderBys.Id:
                    orderBy = "ID \n";
                    break;
                case PublishParam.OrderBys.No:
                    orderBy = "NO \n";
                    break;
                case PublishParam.OrderBys.Date:
                    orderBy = "DATE desc \n";
                    break;
            }

            return orderBy;
        }
    }
}
