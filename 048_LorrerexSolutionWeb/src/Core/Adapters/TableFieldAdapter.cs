/*
 * Reads rows of the RTABLE table through a database helper, optionally filtered to one DATABASE1
 * value and always sorted by DATABASE1 then QUERYNO. Get builds the SQL text and a named-parameter
 * dictionary side by side, so each filter clause and its value are added as a pair. The query runs
 * on the connection named by the inherited DbConnToken.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Web.Core.Adapters
{
    public class TableFieldAdapter : BaseAdapter
    {
        public class Query
        {
            public int Id;
            public string Database = string.Empty;
        }

        public class Parameter
        {
            public TableFieldAdapter.Field Field = Field.Default;
            public Query Query = new Query();
            public OrderBy OrderBy = OrderBy.Default;
            public GroupBy GroupBy;
        }

        public enum Field
        {
            Default = 0
        }

        public enum OrderBy
        {
            Default = 0,
            Id = 1
        }

        public enum GroupBy
        {
            Default = 0
        }

        public TableFieldAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        // Overridden Properties
        public override string TableName
        {
            get { return "RTABLE"; }
            // Assignments are discarded, so the query always reads RTABLE.
            set { }
        }

        // Public Methods
        public DataTable Get(Parameter param, string tableName = null)
        {
            var dBParameter = new Dictionary<string, object>();
            var whereClause = new List<string>();
            // With a null or empty Database, no clause or parameter is added and every row of the
            // table is returned.
            if (!string.IsNullOrEmpty(param.Query.Database))
            {
                dBParameter.Add("DATABASE1", param.Query.Database);
                // The clause names the same DATABASE1 key just stored in dBParameter, so the two
                // must be added or removed together.
                whereClause.Add("DATABASE1 = {0}DATABASE1 \n");
            }

            var fields = "NO,HEADING,DATABASE1,FIELD,CODE,TYPE1,QUERYNO";
            var groupByClause = "";
            var orderByClause = "order by DATABASE1, QUERYNO";
            var query = string.Format(@"select {0} from {1} C {2} {3} {4}", fields, TableName, JoinQuery(whereClause), groupByClause, orderByClause);

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var data = dbHelper.OpenTable(query, tableName, dBParameter);
            return data;
        }
    }
}
