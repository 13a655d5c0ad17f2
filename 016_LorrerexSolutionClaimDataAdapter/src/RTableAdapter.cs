/*
 * Maps an RTableParam onto a query against RTABLE. It returns the column list, an ID filter and an
 * IN filter over DATABASE1, and ordering by ID or FIELD. Every method casts IParam to RTableParam.
 * GetQuery adds its values to conditions under keys that match the {0}NAME markers in the
 * fragments it appends to queries.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class RTableAdapter : BaseAdapter
    {
        private string _tableName = "RTABLE";

        public RTableAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <returns></returns>
        public override string GetField(IParam iparam)
        {
            RTableParam param = (RTableParam)iparam;

            // Any Field other than All keeps *, which returns every column.
            string sql = "*";
            switch (param.Field)
            {
                case RTableParam.Fields.All:
                    sql = "HEADING,DATABASE1,FIELD,TYPE1 \n";
                    break;
            }
            return sql;
        }

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <param name="queries">The queries.</param>
        /// <param name="conditions">The conditions.</param>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            RTableParam param = (RTableParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // A null or empty list adds no clause, because an empty IN list would not be valid
            // SQL.
            if (param.Query.InDatabase!=null && param.Query.InDatabase.Count > 0)
            {
                string str = string.Empty;
                // Builds indexed markers, and each index is also the condition key. For example,
                // [a, b] gives "{0}DATABASE_0, {0}DATABASE_1" with DATABASE_0=a and DATABASE_1=b.
                for (int i = 0; i < param.Query.InDatabase.Count; i++)
                {
                    if (str == "")
                        str = "{0}DATABASE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        str = str + ", {0}DATABASE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    conditions.Add("DATABASE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InDatabase[i]);
                }
                // The list filters DATABASE1, and it can be combined with the ID filter above.
                queries.Add("DATABASE1  in (" + str + ") \n");
            }
        }

        /// <summary>
        /// Gets the order by.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <returns></returns>
        public override string GetOrderBy(IParam iparam)
        {
            RTableParam param = (RTableParam)iparam;

            // Starts empty, so only Id or Field produce ordering text.
            string sql = string.Empty;
            switch (param.OrderBy)
            {
                case RTableParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
                case RTableParam.OrderBys.Field:
                    sql = "FIELD \n";
                    break;
            }
            return sql;
        }
    }
}
