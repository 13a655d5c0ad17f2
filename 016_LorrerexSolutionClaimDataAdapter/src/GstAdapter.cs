/*
 * Reads CLM_GST, always selecting every column. The only optional filter is on ID.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public class GstAdapter:BaseAdapter
    {
        private string _tableName = "CLM_GST";

        public GstAdapter(DbPointer dbPointer)
            : base(dbPointer)
        { 
        }

        public override string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            // Ignores the parameter's Field setting entirely.
            return "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            GstParam param = (GstParam)iparam;

            // The cast throws for any parameter type other than GstParam. When Id is unset, no
            // filter is added.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
        }
    }
}
