/*
 * Maps an AlcProjectParam onto the parts of a SELECT against ALC_PROJECT: a column list, an
 * optional ID filter and an ordering. Each override casts the incoming IParam to AlcProjectParam,
 * so any other parameter type throws InvalidCastException.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class AlcProjectAdapter:BaseAdapter
    {
        /// <summary>
        /// Backing field for TableName. It starts as ALC_PROJECT and is replaced by whatever the
        /// setter receives.
        /// </summary>
        private string _tableName = "ALC_PROJECT";

        public AlcProjectAdapter(DbPointer dbPointer)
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
            AlcProjectParam param = (AlcProjectParam)iparam;

            // Any Field value other than All keeps the default *, which returns every column.
            string sql = "*";
            switch (param.Field)
            {
                case AlcProjectParam.Fields.All:
                    sql = "ID,CODE,NAME,INDIRECT,COST_CENTRE_CODE,DIVISION_CODE \n";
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
            AlcProjectParam param = (AlcProjectParam)iparam;

            // The {0}ID in the fragment pairs with the ID key added to conditions. With no Id,
            // nothing is added and the query has no filter from this adapter.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
        }

        /// <summary>
        /// Gets the order by.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <returns></returns>
        public override string GetOrderBy(IParam iparam)
        {
            AlcProjectParam param = (AlcProjectParam)iparam;

            // Starts empty, so an OrderBy other than Id yields no ordering text.
            string sql = string.Empty;
            switch (param.OrderBy)
            {
                case AlcProjectParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
            }
            return sql;
        }

    }
}
