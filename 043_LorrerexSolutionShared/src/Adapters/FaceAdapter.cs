/*
 * Maps face lookups onto the BRIRENEX_FACE table for the base adapter: it selects every column,
 * adds no ordering, and turns each filter set in a FaceParam into a SQL condition fragment plus a
 * matching named value. Filters left unset add nothing, so a fresh FaceParam matches every row.
 */
using System.Collections.Generic;

using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class FaceAdapter : BaseAdapter
    {
        public FaceAdapter(DbPointer dbPointer) : base(dbPointer) { }

        private string _tableName = "BRIRENEX_FACE";
        /// <summary>
        /// 表名
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            return "*";
        }

        /// <summary>
        /// Each filter adds one fragment to queries and one entry to conditions, keyed by the name
        /// that follows {0} in that fragment, so the two must stay in step; a param that is not a
        /// FaceParam fails the cast.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            FaceParam param = (FaceParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add(@"ID={0}ID " + "\n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add(@"EMP_NO={0}EMP_NO " + "\n");
            }

            // Only true filters; false leaves Active unfiltered rather than matching inactive
            // rows, and the value is bound as FACTIVE against the bracketed ACTIVE column.
            if (param.Query.Active)
            {
                conditions.Add("FACTIVE", param.Query.Active);
                queries.Add(@"[ACTIVE]={0}FACTIVE " + "\n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            return "";
        }
    }
}
