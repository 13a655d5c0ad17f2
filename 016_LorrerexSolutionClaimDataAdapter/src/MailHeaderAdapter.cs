/*
 * Maps MailHeaderParam filters, columns and sort order onto the CLM_MAIL_HEADER table for
 * BaseAdapter's query building. Each override casts IParam to MailHeaderParam. GetQuery adds each
 * SQL fragment together with the conditions key that its {0}-prefixed parameter names.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MailHeaderAdapter : BaseAdapter
    {
        private string _tableName = "CLM_MAIL_HEADER";

        public MailHeaderAdapter(DbPointer dbPointer)
            : base(dbPointer)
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
            var param = (MailHeaderParam)iparam;
            // Only Fields.Default is handled; other values fall back to "*" without a newline.
            string selectField = "*";

            switch (param.Field)
            {
                case (MailHeaderParam.Fields.Default):
                    selectField = "*\n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailHeaderParam param = (MailHeaderParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            
            // NotId excludes one ID and uses its own key, so it can be combined with Id. For
            // example, Id=5 and NotId=5 together match no row.
            if (param.Query.NotId.HasValue)
            {
                conditions.Add("NOT_ID", param.Query.NotId.Value);
                queries.Add("ID<>{0}NOT_ID \n");
            }

            // An empty Name adds no filter, and matching is by exact equality.
            if (!string.IsNullOrEmpty(param.Query.Name))
            {
                conditions.Add("NAME", param.Query.Name);
                queries.Add("NAME={0}NAME \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MailHeaderParam param = (MailHeaderParam)iparam;
            // Unhandled OrderBy values give an empty string.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (MailHeaderParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }

    }
}
