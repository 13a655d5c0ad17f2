/*
 * Builds query parts for CLM_MAIL_CC_DTL from a MailCcDetailParam: a column list, equality filters
 * on ID, LINK_ID and EMP_NO, and a sort. Each filter adds a fragment and a value under the same
 * key together.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MailCcDetailAdapter : BaseAdapter
    {
        #region Override Methods
        private string _tableName = "CLM_MAIL_CC_DTL";
        public MailCcDetailAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            var param = (MailCcDetailParam)iparam;
            // Any Field other than IdLinkIdEmpNo keeps "*" and selects every column.
            var strField = "*";
            switch (param.Field)
            {
                // This field choice selects the ID, LINK_ID and EMP_NO columns.
                case MailCcDetailParam.Fields.IdLinkIdEmpNo: strField = "ID, LINK_ID, EMP_NO \n"; break;
            }
            return strField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (MailCcDetailParam)iparam;

            // A null Id or LinkId, or a null or empty EmpNo, adds nothing. An empty param
            // therefore adds no filters.
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (param.Query.LinkId != null)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (MailCcDetailParam)iparam;
            var order = string.Empty;

            // Returns an empty string unless OrderBy is Id.
            switch (param.OrderBy)
            {
                case MailCcDetailParam.OrderBys.Id: order = "ID \n"; break;
            }

            return order;
        }
        #endregion
    }
}
