/*
 * Maps a GlParam onto a query against CLM_GL, the general-ledger account table. It returns a
 * column list and filters on ID, CATEGORY and COMPANY, joined as separate fragments, plus an
 * ordering. Every method casts IParam to GlParam, so any other parameter type throws
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class GlAdapter:BaseAdapter
    {
        private string _tableName = "CLM_GL";

        public GlAdapter(DbPointer dbPointer)
            :base(dbPointer)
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
            GlParam param = (GlParam)iparam;

            // Any Field other than All keeps *, which returns every column.
            string sql = "*";
            switch (param.Field)
            {
                case GlParam.Fields.All:
                    sql = "ID,ACCOUNT_CODE,ACCOUNT_DESC,COMPANY,CURRENCY_CODE,CATEGORY \n";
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
            GlParam param = (GlParam)iparam;

            // Each populated criterion adds one fragment and one condition key of the same name.
            // For example, Category X and Company Y give CATEGORY={0}CATEGORY and
            // COMPANY={0}COMPANY with those two keys.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // A null or empty Category is treated as no filter.
            if (!String.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }
            if (!String.IsNullOrEmpty(param.Query.Company))
            {
                conditions.Add("COMPANY", param.Query.Company);
                queries.Add("COMPANY={0}COMPANY \n");
            }
        }

        /// <summary>
        /// Gets the order by.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <returns></returns>
        public override string GetOrderBy(IParam iparam)
        {
            GlParam param = (GlParam)iparam;

            // Empty unless OrderBys.Id is chosen, in which case no ordering text is returned.
            string sql = string.Empty;
            switch (param.OrderBy)
            {
                case GlParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
            }
            return sql;
        }
    }
}
