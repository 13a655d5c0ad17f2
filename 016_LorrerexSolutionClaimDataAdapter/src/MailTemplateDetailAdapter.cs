/*
 * Maps MailTemplateDetailParam onto CLM_MAIL_TEMPLATE_DTL: it selects the template detail columns,
 * filters by ID, LINK_ID or a list of FIELD values, and orders by ID or SORT_NO. GetQuery adds
 * each SQL fragment with its parameter values in conditions. The list filter writes its parameter
 * markers itself with DbConnToken.ParamSyntax instead of the {0} marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;
using System.Data;
using System.Globalization;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MailTemplateDetailAdapter : BaseAdapter
    {
        private string _tableName = "CLM_MAIL_TEMPLATE_DTL";

        public MailTemplateDetailAdapter(DbPointer dbPointer)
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
            var param = (MailTemplateDetailParam)iparam;
            string selectField = "*";

            switch (param.Field)
            {
                case (MailTemplateDetailParam.Fields.Default):
                    // DESC is bracketed as a keyword. Other Field values select "*".
                    selectField = "ID,SORT_NO,FIELD,[DESC],VISIBLE,LINK_ID \n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailTemplateDetailParam param = (MailTemplateDetailParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
            // A null or empty InField adds no filter, because an empty IN list would not be valid
            // SQL.
            if (param.Query.InField != null && param.Query.InField.Count > 0)
            {
                // Each entry gets its own numbered parameter. For InField ["A ", " B"], the
                // fragment is FIELD in (pFIELD_0,pFIELD_1), where p is DbConnToken.ParamSyntax,
                // bound as FIELD_0="A" and FIELD_1="B".
                string paramString = "";
                for (int i = 0; i < param.Query.InField.Count; i++)
                {
                    if (paramString == "")
                        paramString = DbConnToken.ParamSyntax + "FIELD_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramString = paramString + "," + DbConnToken.ParamSyntax + "FIELD_" + i.ToString(CultureInfo.InvariantCulture);
                    // Values are trimmed before binding, so a null entry throws on Trim.
                    // InvariantCulture keeps the index digits plain, so each key text matches its
                    // marker text.
                    conditions.Add("FIELD_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InField[i].Trim());
                }
                queries.Add("FIELD in (" + paramString + ")  \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MailTemplateDetailParam param = (MailTemplateDetailParam)iparam;
            // Unmapped OrderBy values return an empty string.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (MailTemplateDetailParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
                // SortNo and sortno_asc both sort ascending by SORT_NO.
                case (MailTemplateDetailParam.OrderBys.SortNo):
                case (MailTemplateDetailParam.OrderBys.sortno_asc): // the mail's columns (MailManager.GetMailTemplateColumn)
                    orderBy = "SORT_NO \n";
                    break;
            }
            return orderBy;
        }

    }
}
