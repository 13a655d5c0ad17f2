/*
 * Supplies the column list, the ID and LINK_ID filters and the ID ordering for CLM_MAIL_HEADER_DTL
 * rows when BaseAdapter builds its select. The overrides cast IParam to MailHeaderDetailParam, and
 * each set filter adds a fragment plus the matching conditions key.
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
    public sealed class MailHeaderDetailAdapter : BaseAdapter
    {
        private string _tableName = "CLM_MAIL_HEADER_DTL";

        public MailHeaderDetailAdapter(DbPointer dbPointer)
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
            var param = (MailHeaderDetailParam)iparam;
            string selectField = "*";

            switch (param.Field)
            {
                case MailHeaderDetailParam.Fields.Default:
                    // TABLE and DESC are bracketed because they are SQL keywords. Other Field
                    // values select "*".
                    selectField = "ID,LINK_ID,FIELD,[TABLE],[DESC] \n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailHeaderDetailParam param = (MailHeaderDetailParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            // LinkId selects the detail rows of one linked parent. It is added only when set,
            // alongside any Id filter.
            if (param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MailHeaderDetailParam param = (MailHeaderDetailParam)iparam;
            // Only Default ordering is mapped; other values return an empty string.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case MailHeaderDetailParam.OrderBys.Default:
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }

    }
}
