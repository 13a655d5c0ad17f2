/*
 * Supplies the SQL pieces for reading CLM_NEWS: the column list, filters by ID and category, and
 * ordering, all taken from a NewsParam that each method casts its IParam to.
 */
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Items;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// News Adapter
    /// </summary>
    public sealed class NewsAdapter : BaseAdapter
    {
        #region Constructors
        public NewsAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Overrides
        private string _tableName = "CLM_NEWS";
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            NewsParam p = (NewsParam)iparam;
            string sql = "*";

            switch (p.Field)
            {
                // With All only the NEWS column is read; any other Field falls back to *.
                case NewsParam.Fields.All:
                    sql = "NEWS \n";
                    break;
            }

            return sql;
        }

        /// <summary>
        /// Appends a fragment and its named value for each filter that is set, so with neither Id
        /// nor Category given nothing is added and no filter applies from here.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            NewsParam p = (NewsParam)iparam;

            //Id
            if (p.Query.Id.HasValue)
            {
                conditions.Add("ID", p.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            //Category
            if (!string.IsNullOrEmpty(p.Query.Category))
            {
                conditions.Add("CATEGORY", p.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            NewsParam p = (NewsParam)iparam;
            // Stays empty unless OrderBy is Id, so no ordering column is produced for any other
            // value.
            string sql = string.Empty;

            switch (p.OrderBy)
            {
                case NewsParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
            }

            return sql;
        }
        #endregion
    }
}
