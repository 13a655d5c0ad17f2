/*
 * Maps MailTemplateParam onto CLM_MAIL_TEMPLATE for BaseAdapter. It picks the template columns,
 * turns the filters that are set into SQL fragments with their parameter values, and orders by ID.
 * Each override casts IParam to MailTemplateParam, and each fragment's name after {0} must match
 * the conditions key added with it.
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
    public sealed class MailTemplateAdapter : BaseAdapter
    {
        private string _tableName = "CLM_MAIL_TEMPLATE";

        public MailTemplateAdapter(DbPointer dbPointer)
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
            var param = (MailTemplateParam)iparam;
            string selectField = "*";

            switch (param.Field)
            {
                case (MailTemplateParam.Fields.Default):
                    // Other Field values select every column with "*".
                    selectField = "ID,NAME,LINK_ID,CLAIM_CODE \n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailTemplateParam param = (MailTemplateParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            
            // NotId excludes a single ID and uses its own key, so it can be set together with Id.
            if (param.Query.NotId.HasValue)
            {
                conditions.Add("NOT_ID", param.Query.NotId.Value);
                queries.Add("ID<>{0}NOT_ID \n");
            }

            // TemplateName is bound under the column name NAME. An empty string adds no filter, as
            // with ClaimCode below.
            if (!string.IsNullOrEmpty(param.Query.TemplateName))
            {
                conditions.Add("NAME", param.Query.TemplateName);
                queries.Add("NAME={0}NAME \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ClaimCode))
            {
                conditions.Add("CLAIM_CODE", param.Query.ClaimCode);
                queries.Add("CLAIM_CODE={0}CLAIM_CODE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MailTemplateParam param = (MailTemplateParam)iparam;
            // Unmapped OrderBy values return an empty string.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (MailTemplateParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }

    }
}
