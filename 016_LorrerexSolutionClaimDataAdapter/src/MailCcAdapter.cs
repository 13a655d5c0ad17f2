/*
 * Builds query parts for the CLM_MAIL_CC table from a MailCcParam: a select list, WHERE fragments
 * with their named values, and an ORDER BY. Each filter adds a fragment and a value under the same
 * key, and only when its input is set. Unlike the claim code adapter, it takes the lists by
 * reference and calls no base filtering.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MailCcAdapter : BaseAdapter
    {
        #region Override Methods
        private string _tableName = "CLM_MAIL_CC";
        public MailCcAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// <summary>
        /// Backed by _tableName, which starts as CLM_MAIL_CC and can be replaced through the
        /// setter.
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            var param = (MailCcParam)iparam;
            var strField = "*";
            switch (param.Field)
            {
                // Returns ID and NAME as CODE and [DESC], the column names used for code lists.
                // Any other Field selects every column.
                case MailCcParam.Fields.IdCodeDesc: strField = "ID as CODE,NAME as [DESC] \n"; break;
                // Returns each CC value once.
                case MailCcParam.Fields.CodeDescCc: strField = "distinct CC \n"; break;
            }
            return strField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (MailCcParam)iparam;

            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (param.Query.NotId != null)
            {
                conditions.Add("NOT_ID", param.Query.NotId);
                queries.Add("ID<>{0}NOT_ID \n");
            }

            if (param.Query.Event != null)
            {
                conditions.Add("EVENT", param.Query.Event);
                queries.Add("EVENT={0}EVENT \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Name))
            {
                conditions.Add("NAME", param.Query.Name);
                queries.Add("NAME={0}NAME \n");
            }

            // Builds the same numbered IN list as the claim code adapter, with keys CLAIM_CODE_0,
            // CLAIM_CODE_1 and so on, and each code trimmed.
            if (param.Query.InClaimCode != null &&
                param.Query.InClaimCode.Count > 0)
            {
                var claimParam = "";
                for (var i = 0; i < param.Query.InClaimCode.Count; i++)
                {
                    if (claimParam == "")
                        claimParam = DbConnToken.ParamSyntax + "CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        claimParam = claimParam + "," + DbConnToken.ParamSyntax + "CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InClaimCode[i].Trim());
                }

                queries.Add("CLAIM_CODE in (" + claimParam + ")  \n");
            }

        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (MailCcParam)iparam;
            var order = string.Empty;

            switch (param.OrderBy)
            {
                // Only Id gives a sort; any other choice returns an empty string.
                case MailCcParam.OrderBys.Id: order = "ID \n"; break;
            }

            return order;
        }
        #endregion
    }
}
